/*
 * Singleton with the game's global state. Its current mode is read by the camera, the dialog
 * system and the behaviour controllers, and it also keeps the last finished room, the saved player
 * position and scene, and flags.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameState : Singleton<GameState>
{
    public State currentState = State.Playing;

    public Room roomDone = Room.Nothing;

    public Vector2 playerPosition;

    public Scene lastPlayerScene;

    public bool staticLoaded;

    public bool finalRoomOpen;

    public enum State
    {
        Playing,
        Dialog,
        Menu,
        SceneTransition,
        Cutscene,
        MainMenu
    }

    public enum Room
    {
        Nothing,
        Heart,
        Joints,
        Lungs,
        Head
    }
}
