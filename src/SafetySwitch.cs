/*
 * Ends the area on interaction: it destroys the current area state object, opens the final room,
 * stops camera shake and runs the configured scene transition for the interactor.
 */
using UnityEngine;

public class SafetySwitch : MonoBehaviour, IAction
{
    public SceneTransitionInfo info;
    public bool Execute(GameObject interactor)
    {
        Destroy(GeneralAreaState.CurrentAreaState.gameObject);
        Singleton<GameState>.Instance.finalRoomOpen = true;
        Singleton<CameraFollow>.Instance.shaking = false;
        // Ready must come before StartTransition, which reads the stored info.
        Singleton<SceneTransition>.Instance.Ready(info);
        Singleton<SceneTransition>.Instance.StartTransition(interactor);
        return true;
    }
}
