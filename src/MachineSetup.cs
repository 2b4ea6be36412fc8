/*
 * Restores the machine's animation and sounds from the joints area state when the scene starts.
 * With the pipe closed the machine shows animation index 1, or index 2 with the working sound once
 * Woody is free; with the pipe open it keeps its default animation. playDrippingSound plays the
 * drip only while the pipe is open.
 */
using UnityEngine;

public class MachineSetup : MonoBehaviour
{
    private Animator animator;
    public int index;

    public AudioSource drippingSound;
    public AudioSource drippingSoundRepaired;
    public AudioSource workingMachineSound;
   
    void Start()
    {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).machinePipeClosed && !(GeneralAreaState.CurrentAreaState as JointsAreaState).woodyIsFree) {
            this.gameObject.GetComponent<changeAnimation>().currentIndex = 1;
            animator = GetComponent<Animator>();
            animator.SetInteger("animationIndex", 1);
        } else if ((GeneralAreaState.CurrentAreaState as JointsAreaState).machinePipeClosed && (GeneralAreaState.CurrentAreaState as JointsAreaState).woodyIsFree) {
            this.gameObject.GetComponent<changeAnimation>().currentIndex = 2;
            animator = GetComponent<Animator>();
            animator.SetInteger("animationIndex", 2);
            workingMachineSound.Play();
        }
    }

    public void playDrippingSound() {
        if (!(GeneralAreaState.CurrentAreaState as JointsAreaState).machinePipeClosed) {
            drippingSound.Play();
        }
    }
}
