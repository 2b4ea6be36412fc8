/*
 * Two-state toggle tile for the simple puzzle. Each interaction flips currentDirection between 0
 * and 1, updates the sprite, sets isSolved by comparing with wantedDirection and asks the
 * SimplePuzzleManager to recount. Once the manager sets wholeIsSolved, Execute returns false and
 * the tile stops changing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class SimplePuzzle : MonoBehaviour, IAction
{
    public List<Sprite> sprites;
    public int wantedDirection = 1;
    public int currentDirection;
    public SimplePuzzleManager spm;
    public bool isSolved;
    public bool wholeIsSolved;
    public AudioSource puzzleSound;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[currentDirection];

    }

    public bool Execute(GameObject interactor)
    {
        if(!wholeIsSolved)
        {
            currentDirection++;
            puzzleSound.Play();
            // Wraps after 1 whatever the sprite count, so presses only ever show sprites[0] and
            // sprites[1]. Only a wantedDirection of 0 or 1 can be reached.
            if (currentDirection > 1)
            {
                currentDirection = 0;
            }

            GetComponent<SpriteRenderer>().sprite = sprites[currentDirection];

            if (currentDirection == wantedDirection)
            {
                isSolved = true;
                spm.CheckSimplePuzzleSolved();
                Debug.Log("small Puzzle Solved");
            }
            else
            {
                isSolved = false;
                spm.CheckSimplePuzzleSolved();
            }


            return true;
        }
        else
        {
            return false;
        }


    }
    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

}
