/*
 * Counts interactions until currentScore equals maxScore; after that, further presses leave the
 * score unchanged. Execute reports success on every call, and the component registers itself with
 * the Interactable during validation.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class FinalRoomPress3Times : MonoBehaviour, IAction
{
    public List<Sicherungskasten> sicherungen;
    public int maxScore;
    public int currentScore;
    private bool reachedMaxScore;

    public bool Execute(GameObject interactor)
    {
        if (!reachedMaxScore)
        {
            currentScore++;
            // The match must be exact: with maxScore 3, the third press sets reachedMaxScore and
            // counting stops.
            if (currentScore == maxScore)
            {

                reachedMaxScore = true;
            }
        }

        return true;
    }

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    public void ActivateSicherungen()
    {
        for(int i = 0; i == maxScore; i++)
        {
        }
    }


}
