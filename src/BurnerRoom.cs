/*
 * Sets up the burner room from the heart area's stored stage, and advances that stage when
 * Connie's dialog ends. Start lights the heaters and switches Connie to her post-puzzle dialog
 * only at PipePuzzleSolved, and removes Connie from SearchDiary on. OnConnieSpoken compares
 * Connie's current dialog state to pick the next area stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurnerRoom : MonoBehaviour {

    public DialogState puzzleFixedDialogState;
    public DialogState firstTimeSpokenToConnieState;

    public NPCDialog connie;

    public GameObject heaterHint;

    public List<GameObject> heaters;

    private HeartAreaState area;

    void Start() {
        area = GeneralAreaState.CurrentAreaState as HeartAreaState;
        if (area.AreaState == HeartAreaState.State.PipePuzzleSolved) {
            heaterHint.SetActive(true);
            ActivateHeater(true);
            connie.GetComponent<NPCDialogWatcher>().SetDialogState(puzzleFixedDialogState);
        } else {
            heaterHint.SetActive(false);
            ActivateHeater(false);
        }
        if (area.AreaState >= HeartAreaState.State.SearchDiary) {
            connie.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Heaters glow at 0.9 when active and 0.3 otherwise; every entry in heaters needs a
    /// LightSource.
    /// </summary>
    private void ActivateHeater(bool active) {
        foreach (var i in heaters) {
            LightSource lightSource = i.GetComponent<LightSource>();
            if (active) {
                lightSource.strength = 0.9f;
            } else {
                lightSource.strength = 0.3f;
            }
        }
    }


    public void OnConnieSpoken() {
        if (connie.dialogState == firstTimeSpokenToConnieState) {
            Singleton<Monologue>.Instance.ShowHint("I guess I should go and check out those pipes now.");
            // After the first talk the pipe puzzle opens up; PipeRotator refuses turns below
            // PuzzlingPipes.
            area.AreaState = HeartAreaState.State.PuzzlingPipes;
        } else if (connie.dialogState == puzzleFixedDialogState) {
            area.AreaState = HeartAreaState.State.SearchDiary;
            connie.gameObject.SetActive(false);
        }
    }

    
}
