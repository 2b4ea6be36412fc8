/*
 * Moves the player between positions and scenes in one of three ways, using the info stored by
 * Ready. Local teleports at once. MoveTo loads the target scene alongside the current one, walks
 * the player to the new position, then unloads the old scene. FadeTo fades to a color, unloads the
 * active scene, loads the target and fades back. The game state is SceneTransition while a
 * coroutine runs and is set again when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransition : Singleton<SceneTransition>
{
    SceneTransitionInfo currentTransitionInfo;

    Scene currentScene;

    public void Ready(SceneTransitionInfo info)
    {
        currentTransitionInfo = info;
    }

    public void StartTransition(GameObject transitionee)
    {
        // The scene is recorded before anything loads so MoveToCoroutine can unload it afterwards.
        currentScene = SceneManager.GetActiveScene();
        Singleton<GameState>.Instance.currentState = GameState.State.SceneTransition;

        switch (currentTransitionInfo.type)
        {
            case SceneTransitionType.Local:
                transitionee.transform.position = currentTransitionInfo.newPlayerPosition;
                Singleton<GameState>.Instance.currentState = GameState.State.Playing;
                break;
            case SceneTransitionType.MoveTo:
                PlayerMovement pm = transitionee.GetComponent<PlayerMovement>();
                // The string form of StartCoroutine passes one argument to the named coroutine;
                // this path needs a PlayerMovement on the transitionee.
                StartCoroutine("MoveToCoroutine", pm);
                break;
            case SceneTransitionType.FadeTo:
                StartCoroutine("FadeToCoroutine", transitionee);
                break;
        }

    }

    IEnumerator MoveToCoroutine(PlayerMovement pm)
    {
        pm.SetMovement(Vector2.zero);

        int previousLayer = pm.gameObject.layer;
        // The player moves to layer 8 for the walk, and its old layer is restored once it arrives.
        pm.gameObject.layer = 8;

        // Additive loading keeps the current scene present while the player walks across.
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync(currentTransitionInfo.sceneForBuild.name, LoadSceneMode.Additive);

        while (!loadOperation.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // Each frame steers the player straight at the target until it is within 0.1 units; from
        // (0,0) to (3,4) the input is (0.6,0.8).
        while (Vector2.Distance(pm.transform.position, currentTransitionInfo.newPlayerPosition) > .1f)
        {
            pm.SetMovement(GetDirection(pm.transform.position, currentTransitionInfo.newPlayerPosition));
            yield return new WaitForEndOfFrame();
        }

        pm.SetMovement(Vector2.zero);
        // Saves where the player arrived and which scene it is now in.
        UpdateLastPosition(pm);

        pm.gameObject.layer = previousLayer;

        Singleton<GameState>.Instance.currentState = GameState.State.Playing;

        // Waits one frame after play resumes, then unloads the old scene and makes the new one
        // active.
        yield return new WaitForEndOfFrame();

        SceneManager.UnloadSceneAsync(currentScene);
        SetNewSceneToActive();
    }

    void SetNewSceneToActive()
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(currentTransitionInfo.sceneForBuild.name));
    }

    IEnumerator FadeToCoroutine(GameObject player)
    {
        Singleton<GameState>.Instance.currentState = GameState.State.SceneTransition;
        yield return Singleton<PostProcessLighting>.Instance.FadeInColor(currentTransitionInfo.fadeToColor, currentTransitionInfo.fadeToTime);

        // The old scene finishes unloading before the new one starts loading.
        AsyncOperation unload = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        while (!unload.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        AsyncOperation load = SceneManager.LoadSceneAsync(currentTransitionInfo.sceneForBuild.name, LoadSceneMode.Additive);

        while (!load.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // Movement is stopped before the player is placed at the new position.
        player.GetComponent<PlayerMovement>().SetMovement(Vector2.zero);
        player.transform.position = currentTransitionInfo.newPlayerPosition;
        Singleton<CameraFollow>.Instance.FollowTarget(false);

        // Unlike MoveTo, the state after a fade comes from the transition info.
        Singleton<GameState>.Instance.currentState = currentTransitionInfo.fadeToState;

        SetNewSceneToActive();

        // The fade back begins only after the new scene is active.
        yield return Singleton<PostProcessLighting>.Instance.FadeOutColor(currentTransitionInfo.fadeToColor, currentTransitionInfo.fadeToTime);
    }

    public Vector2 GetDirection(Vector2 from, Vector2 to)
    {
        // Unit vector from "from" toward "to"; identical points give the zero vector.
        return (to - from).normalized;
    }

    void UpdateLastPosition(PlayerMovement pm)
    {
        // Stores the arrival position and destination scene in GameState.
        Singleton<GameState>.Instance.playerPosition = pm.transform.position;
        Singleton<GameState>.Instance.lastPlayerScene = currentTransitionInfo.sceneForBuild.GetScene();
    }
}
