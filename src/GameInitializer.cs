/*
 * Awake sets the game state to MainMenu on every load. Only the first time, guarded by
 * GameState.staticLoaded, it adds the "Static" scene additively and registers a sceneLoaded
 * listener. That listener moves the player in each loaded scene to the origin.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInitializer : MonoBehaviour
{
    private void Awake()
    {
        Singleton<GameState>.Instance.currentState = GameState.State.MainMenu;
        if (!Singleton<GameState>.Instance.staticLoaded) {
            Singleton<GameState>.Instance.staticLoaded = true;

            // Add scene loaded listener
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;

            // Load static scene
            SceneManager.LoadScene("Static", LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Runs for every scene loaded after registration, not only Static; only root objects are
    /// searched, and only the first one tagged Player is moved.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        foreach (GameObject rootObject in scene.GetRootGameObjects())
        {
            if(rootObject.tag == "Player")
            {
                rootObject.transform.position = Vector3.zero;
                break;
            }
        }
    }
}
