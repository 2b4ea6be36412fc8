/*
 * A rotatable tile in the circuit puzzle. Each interaction advances its direction, wrapping after
 * directionAmount steps, and updates the sprite. Rotation works only after the MainPuzzle sets
 * puzzleSolved and while generalIsSolved is false. Reaching wantedDirection sets isSolved and asks
 * the MainPuzzle to recount every tile; once all tiles match, the MainPuzzle sets generalIsSolved
 * on each of them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class GeneralPuzzle : MonoBehaviour, IAction
{
    public List<Sprite> sprites;
    public int directionAmount;
    public MainPuzzle mainPuzzle;
    public int currentDirection;
    public int currentAngle;
    public bool isSolved;
    public bool generalIsSolved;
    private bool sicherungenGefunden;
    public int wantedDirection = 1;
    public AudioSource spinSound;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[currentDirection];
        // The starting direction can already match, so a tile may count as solved without being
        // touched.
        if (currentDirection == wantedDirection)
        {
           isSolved = true;
        }
        else
        {
            isSolved = false;
        }
        spinSound = GetComponent<AudioSource>();
    }

   
    public bool Execute(GameObject interactor)
    {
        sicherungenGefunden = mainPuzzle.puzzleSolved;
        if (!generalIsSolved && sicherungenGefunden)
        {
            currentDirection++;
            spinSound.Play();
            // Example: with directionAmount 4, the direction steps 0, 1, 2, 3 and then back to 0.
            if (currentDirection > directionAmount - 1)
            {
                currentDirection = 0;
            }
            
            // Rotating away from the wanted direction clears isSolved; the main puzzle is checked
            // only on a match.
            if (currentDirection == wantedDirection)
            {
               isSolved = true;
               mainPuzzle.CalculateCircuitPuzzle();
               Debug.Log("Puzzle Solved");
            }
            else
            {
               isSolved = false;
            }
            GetComponent<SpriteRenderer>().sprite = sprites[currentDirection];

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
