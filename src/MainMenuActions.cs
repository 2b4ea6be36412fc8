/*
 * Main menu button handlers: NewGame passes the inspector-set transition and the object tagged
 * Player to the SceneTransition singleton, and ExitGame quits the application.
 */
using UnityEngine;

public class MainMenuActions : MonoBehaviour
{
    public SceneTransitionInfo newGameTransition;

    public void NewGame()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        Singleton<SceneTransition>.Instance.Ready(newGameTransition);
        Singleton<SceneTransition>.Instance.StartTransition(player);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

}
