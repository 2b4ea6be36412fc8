/*
 * Singleton that puts the player back at GameState.playerPosition by running a scene transition
 * built from the active scene. SetPlayer must be called first, and the player's movement is zeroed
 * before the transition starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Resetter : Singleton<Resetter>
{
    private GameObject player;

    public SceneTransitionInfo transitionInfo;

    public void SetPlayer(GameObject player)
    {
        this.player = player;
    }

    public void ResetPlayer()
    {
        transitionInfo.sceneForBuild.FromScene(SceneManager.GetActiveScene());
        transitionInfo.newPlayerPosition = GameState.Instance.playerPosition;

        player.GetComponent<PlayerMovement>().SetMovement(new(0, 0));

        SceneTransition.Instance.Ready(transitionInfo);
        SceneTransition.Instance.StartTransition(player);

    }
}
