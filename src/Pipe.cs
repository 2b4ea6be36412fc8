/*
 * A one-way valve lever in the joints area. Turning it from ON closes the machine pipe in the area
 * state, gives Woody a new dialog state, changes the machine's animation and replaces the dripping
 * sound with the valve sound. After that the lever only shows a hint. The two hint methods check
 * area flags before showing text, and HintTalkToToni also marks the Joints room done and plays the
 * completion sounds.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Pipe : MonoBehaviour, IAction, IDynamicInteraction
{
    public LeverState state;
	private Animator animator;
    public GameObject woody;
    public DialogState newDialogState;

    public AudioSource turnValve;
    public AudioSource titanStandUpSound;
    public AudioSource completedRoomSound;
    public AudioSource drippingMachine;

    /// <summary>
    /// Registration happens whenever the inspector validates the component, not at runtime.
    /// </summary>
    void OnValidate() {
        InteractableUtil.AssignToInteractable(this);
    }

    public bool Execute(GameObject interactor)
    {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).machinePipeClosed == true) {
            Singleton<Monologue>.Instance.ShowHint("It seems to be stuck.");
            return false;
        }    

        if (state == LeverState.ON)
        {
            state = LeverState.OFF;
            (GeneralAreaState.CurrentAreaState as JointsAreaState).machinePipeClosed = true;
            woody.GetComponent<NPCDialog>().dialogState = newDialogState;
            GameObject.FindWithTag("Machine").GetComponent<changeAnimation>().ChangeAnimation("");
            turnValve.Play();
            drippingMachine.Stop();
            return true;
        } 
        else if (state == LeverState.OFF)
        {
            Singleton<Monologue>.Instance.ShowHint("It seems to be stuck now.");
        } 
        
        return true;
    }

    public string GetDialogSuffix(GameObject interactor) {
        // The prompt suffix names the direction: "left" while ON, "right" after.
        return state == LeverState.ON ? "left" : "right";

    }

    public void HintStopDrinking() {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).machinePipeClosed == false) {
            Singleton<Monologue>.Instance.ShowHint("He needs to stop drinking that stuff.");
        }
    }

    public void HintTalkToToni() {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).woodyIsHealed == true) {
            Singleton<GameState>.Instance.roomDone = GameState.Room.Joints;
            Singleton<Monologue>.Instance.ShowHint("Now that this Ex-Pirate is doing his job again, I should talk to Toni.", 5f);

            titanStandUpSound.Play();
            completedRoomSound.Play();
        }
    }
}
