/*
 * Tracks two stages of the brain area puzzle. Each Sicherungskasten reports through
 * CountSicherungskasten, whose count is mirrored into sicherungsKaestenSpeicher so Start can
 * restore it. Two boxes unlock and open the challenge door; three switch the ambience to red,
 * start the alarm and shake, and set puzzleSolved, which lets GeneralPuzzle tiles rotate. A tile
 * that reaches its direction calls CalculateCircuitPuzzle, and when every tile matches,
 * ShutPuzzlesOff freezes the tiles and plays the timed ending.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainPuzzle : MonoBehaviour
{
    public List<GeneralPuzzle> allPuzzles = new List<GeneralPuzzle>();
    public int sicherungsKastenScore;
    public bool puzzleSolved;
    public string zweiKaestenGeschafft;
    public string sicherungenGlstMonolog;
    public string[] endeGeschafft;
    public Door challengeDoor;
    private int listSize;
    public AudioSource correctDing;
    public AudioSource alarmAudio;
    public AudioSource crashingTitan;
    public GameObject finalTrigger;
    public AmbienceController ambienceContr;
    public AmbienceSettings redAmbienceSetting;
    private int solvedCount;


    private void Start()
    {
        listSize = allPuzzles.Count;
        // Restoring reapplies only the door, the ambience and puzzleSolved. The hints, alarm and
        // shake from the live count are not replayed.
        sicherungsKastenScore = ((BrainAreaState)GeneralAreaState.CurrentAreaState).sicherungsKaestenSpeicher;
        if(sicherungsKastenScore >=2)
        {
            challengeDoor.Unlock();
            challengeDoor.Open();
        }

        if(sicherungsKastenScore == 3)
        {         
            ambienceContr.settings = redAmbienceSetting;
            ambienceContr.UpdateSettings();
            puzzleSolved = true;
        }
    }

    public void CountSicherungskasten()
    {
        sicherungsKastenScore++;
        ((BrainAreaState)GeneralAreaState.CurrentAreaState).sicherungsKaestenSpeicher++;
        correctDing.Play();

        // The comparisons are exact, so each milestone fires once, when the count reaches it.
        if(sicherungsKastenScore == 2)
        {
            Singleton<Monologue>.Instance.ShowHint(zweiKaestenGeschafft, 5f);
            challengeDoor.Unlock();
            challengeDoor.Open();
        }

        if(sicherungsKastenScore == 3)
        {
            Debug.Log("You Found all Sicherungen!");

            Singleton<Monologue>.Instance.ShowHint(sicherungenGlstMonolog, 10f);

            Singleton<CameraFollow>.Instance.shakeStrength = 0.2f;
            Singleton<CameraFollow>.Instance.shakeFrequency = 6f;
            Singleton<CameraFollow>.Instance.shaking = true; 

            ambienceContr.settings = redAmbienceSetting;
            ambienceContr.UpdateSettings();
            alarmAudio.Play();
            puzzleSolved = true;
        }

    }

    public void CalculateCircuitPuzzle()
    {
        solvedCount = 0;
        // listSize is cached in Start, so the loop covers only the tiles that were in allPuzzles
        // then.
        for(int i = 0; i < listSize; i++)
        {
            if (allPuzzles[i].isSolved)
                {
                solvedCount++;
                }
        }

        if(solvedCount == listSize)
        {
            ShutPuzzlesOff();
        }
    }

    public void ShutPuzzlesOff()
    {
        for (int i = 0; i < listSize; i++)
        {
            // Setting generalIsSolved on every tile makes GeneralPuzzle.Execute refuse further
            // rotation.
            allPuzzles[i].generalIsSolved = true;
        }
        correctDing.Play();
        StartCoroutine(EndeVerzoegerung());
        Debug.Log("Big Puzzle Solved");
    }

    private System.Collections.IEnumerator EndeVerzoegerung()
    { 
        // endeGeschafft needs at least three entries. They appear at 0, 0.5 and 3 seconds after
        // the ending starts.
        Singleton<Monologue>.Instance.ShowHint(endeGeschafft[0]);

        yield return new WaitForSeconds(0.5f);
        crashingTitan.Play();

        Singleton<Monologue>.Instance.ShowHint(endeGeschafft[1]);

        yield return new WaitForSeconds(2.5f);

        Singleton<Monologue>.Instance.ShowHint(endeGeschafft[2]);
        finalTrigger.SetActive(true);

        yield return null;
    }








}
