/*
 * Describes one scene change; a fade defaults to black, a time of 1 and the Playing state.
 */
using UnityEngine;

[System.Serializable]
public class SceneTransitionInfo
{
    public SceneTransitionType type;
    public SceneInfo sceneForBuild;
    public Vector2 newPlayerPosition;
    public Color fadeToColor = Color.black;
    public float fadeToTime = 1;
    public GameState.State fadeToState = GameState.State.Playing;
}
