/*
 * One reel of the slot puzzle. Each interaction steps currentInt through 0, 1, 2 and back to 0,
 * shows the matching sprite, and sets or clears this reel's flag on MainSlot depending on whether
 * it equals neededInt. Execute asks MainSlot first, so the reels stop moving once the puzzle is
 * solved.
 */
using System.Collections.Generic;
using UnityEngine;


public class SlotMachine : MonoBehaviour, IAction
{
    public List<Sprite> sprites = new List<Sprite>();

    public int thisSlot;
    public int neededInt;
    public int currentInt;
    public MainSlot ms;
    
    private bool solvedPuzzle;
    public void Start()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[currentInt];
    }

    public bool Execute(GameObject interactor)
    {
        // This check runs before the step. A true result means all slots were already set, so the
        // reel stays where it is.
        solvedPuzzle = ms.CheckAllSlots();
        if(!solvedPuzzle)
        {
            if (currentInt < 2)
            {
                currentInt++;
            }
            else
            {
                currentInt = 0;
            }

            ms.PlaySelectionSound();

            GetComponent<SpriteRenderer>().sprite = sprites[currentInt];
            if (currentInt == neededInt)
            {
                // thisSlot values 0, 1 and 2 map to slot1, slot2 and slot3; any other value
                // changes no flag.
                if (thisSlot == 0)
                {
                    ms.slot1 = true;
                }
                else if (thisSlot == 1)
                {
                    ms.slot2 = true;
                }
                else if (thisSlot == 2)
                {
                    ms.slot3 = true;
                }
                // Only a match triggers a recheck, because clearing a flag cannot complete the
                // puzzle.
                ms.CheckAllSlots();
            }
            else
            {
                if (thisSlot == 0)
                {
                    ms.slot1 = false;
                }
                else if (thisSlot == 1)
                {
                    ms.slot2 = false;
                }
                else if (thisSlot == 2)
                {
                    ms.slot3 = false;
                }
            }
        }
       

        return true;
    }
}
