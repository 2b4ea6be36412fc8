/*
 * Leaves the heart area through a scene transition, refusing with a hint until the area reaches
 * Done.
 */
using UnityEngine;

public class Exit : MonoBehaviour, IAction {
    
    public SceneTransitionInfo info;

    public bool Execute(GameObject interactor) {
        if ((GeneralAreaState.CurrentAreaState as HeartAreaState).AreaState < HeartAreaState.State.Done) {
            Singleton<Monologue>.Instance.ShowHint("I'm not done yet.");
            return false;
        }
        // The transition info is handed over before the transition starts.
        Singleton<SceneTransition>.Instance.Ready(info);
        Singleton<SceneTransition>.Instance.StartTransition(interactor);
        return true;
    }
}
