/*
 * Keeps a cultist's dialog in step with the lungs area story and turns its animator toward the
 * player. Start subscribes ChangeDialog to the area's story-beat event and OnDestroy removes it,
 * so both must reach the same area state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CultistController : MonoBehaviour
{
    public NPCDialog dialog;
    public List<DialogState> states;

    Transform player;

    [SerializeField]
    [HideInInspector]
    private Animator animator;




    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;

        ((LungsAreaState)GeneralAreaState.CurrentAreaState).OnStoryBeatChange += ChangeDialog;
    }

    void ChangeDialog(LungsAreaState.StoryBeat beat)
    {
        // Beats map to list slots offset by one, so beat value 1 selects states[0]. A beat past
        // the end of the list keeps the current dialog, and a null slot only resets the name.
        int index = ((int)beat) - 1;
        if (index >= states.Count)
        {
            return;
        }

        if (states[index] != null)
        {
            dialog.dialogState = states[index];
        }

        dialog.npcName = "Cultist";
    }

    void FixedUpdate()
    {
        float diffx = player.position.x - transform.position.x;
        float thresholdX = 0.5f;

        // Direction is 0 when the player is at least 0.5 units to the left, 2 when at least 0.5 to
        // the right, and 1 in between; a difference of -0.3 gives 1.
        if (diffx <= -thresholdX)
        {
            animator.SetInteger("Direction", 0);
        }
        else if (diffx >= thresholdX)
        {
            animator.SetInteger("Direction", 2);
        }
        else
        {
            animator.SetInteger("Direction", 1);
        }
    }

    /// <summary>
    /// Caches the Animator in the editor, so the hidden serialized field is already filled at play
    /// time.
    /// </summary>
    void OnValidate()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    void OnDestroy()
    {
        ((LungsAreaState)GeneralAreaState.CurrentAreaState).OnStoryBeatChange -= ChangeDialog;
    }
}
