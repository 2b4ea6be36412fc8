/*
 * Recounts the SimplePuzzle tiles with isSolved set each time one changes. When all of them match,
 * it locks every tile with wholeIsSolved and reports spriteToActivate to the MainPanel.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimplePuzzleManager : MonoBehaviour
{
    public List<SimplePuzzle> allPuzzles = new List<SimplePuzzle>();
    public MainPanel mp;
    private int listSize;
    private int solvedCount;
    public int spriteToActivate;

    // Start is called before the first frame update
    void Start()
    {
        listSize = allPuzzles.Count;
    }

    public void CheckSimplePuzzleSolved()
    {
        solvedCount = 0;
        for (int i = 0; i < listSize; i++)
        {
            if (allPuzzles[i].isSolved)
            {
                solvedCount++;
            }
        }

        if (solvedCount == listSize)
        {
            // Locking the tiles first means their Execute calls no longer reach this method, so
            // the MainPanel is credited once.
            for (int i = 0; i < listSize; i++)
            {
                allPuzzles[i].wholeIsSolved = true;
            }
            mp.IncreaseMainPanelScore(spriteToActivate);
            Debug.Log("Small Puzzle all Solved");
        }
    }

}
