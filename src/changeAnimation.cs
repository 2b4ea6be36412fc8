/*
 * Yarn commands for the Animator. changeAnimation adds one to a counter and writes it to the
 * "animationIndex" integer, and triggerAnimation fires the named trigger.
 */
using UnityEngine;
using Yarn.Unity;

public class changeAnimation : MonoBehaviour
{
    
    private Animator animator;

    public int currentIndex = 0;

    [YarnCommand("changeAnimation")]
    
    public void ChangeAnimation(string argument)
    {
        // The argument is ignored, so each call moves up one step; the first call sets 1.
        currentIndex++;
        animator = GetComponent<Animator>();
        animator.SetInteger("animationIndex", currentIndex);
        
    }

    [YarnCommand("triggerAnimation")]
    public void TriggerAnimation(string[] argument)
    {
        // A missing or blank argument logs an error and fires nothing.
        var trigger = argument.Length > 0 ? argument[0].Trim() : string.Empty;
        if (trigger == string.Empty)
        {
            Debug.LogError("Command 'triggerAnimation' needs an argument which specifies the animation trigger.");
            return;
        }

        animator = GetComponent<Animator>();
        animator.SetTrigger(trigger);
    }
    
}
