/*
 * Switches the machine's animator to index 1 once the joints area state reports the pipe closed,
 * checking at start and on every frame after.
 */
using UnityEngine;

public class SetAnimationMachine : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        if (((JointsAreaState)GeneralAreaState.CurrentAreaState).machinePipeClosed)
        {
            turnedOffMachine();
        }
    }

    void Update()
    {
        if (((JointsAreaState)GeneralAreaState.CurrentAreaState).machinePipeClosed)
        {
            turnedOffMachine();
        }
    }
    public void turnedOffMachine()
    {
        animator = GetComponent<Animator>();
        animator.SetInteger("animationIndex", 1);
    }
}
