/*
 * Loads the Static scene additively, keeps this object's scene active while it loads, then waits
 * one second and starts a white fade into the cutscene through the SceneTransition singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class CutsceneTester : MonoBehaviour
{
    public SceneInfo cutscene;
    SceneTransitionInfo sceneTransition;

    private void Awake()
    {
        // Built in Awake from the inspector-assigned cutscene, so it enters the Cutscene state
        // with a fadeToTime of 2.
        sceneTransition = new SceneTransitionInfo()
        {
            fadeToState = GameState.State.Cutscene,
            sceneForBuild = cutscene,
            newPlayerPosition = Vector2.zero,
            fadeToColor = Color.white,
            type =SceneTransitionType.FadeTo,
            fadeToTime = 2,
        };

        //go to static
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

        // Both handlers are subscribed before this call so the Static load event is not missed.
        SceneManager.LoadScene("Static", LoadSceneMode.Additive);
    }

    private void SceneManager_activeSceneChanged(Scene previousScene, Scene newScene)
    {
        //make the sure the static is not active
        if(newScene != gameObject.scene)
        {
            //set this to active
            SceneManager.SetActiveScene(gameObject.scene);
        }
    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(StartTransition());
    }

    System.Collections.IEnumerator StartTransition()
    {
        // Unsubscribing first means any later scene load neither starts another transition nor
        // forces the active scene back.
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        //wait for the scene in the background to load
        yield return new WaitForSeconds(1f);

        //then start the transition
        var player = GameObject.FindGameObjectWithTag("Player");
        // Ready receives the transition before StartTransition runs with the player.
        Singleton<SceneTransition>.Instance.Ready(sceneTransition);
        Singleton<SceneTransition>.Instance.StartTransition(player);
    }
}
