using System.Collections.Generic;
using UnityEngine;

public class DistributionRoom : MonoBehaviour {
    
    public DialogState firstDialogState;
    public DialogState puzzleFixedDialogState;
    public DialogState togetherDialogState;

    public NPCDialogWatcher piper;
    public GameObject connieDummy;

    public List<GameObject> tanks;

    public Door exit;
    public GameObject trigger;

    public AudioSource successSound;

    private Dictionary<int, bool> pipeStates = new Dictionary<int, bool>();

    GameObject player;

    private HeartAreaState area;

    /// <summary>
    /// Replays the saved heart stage in order. Later checks override earlier ones, so Piper's final
    /// dialog state depends on the ordering here.
    /// </summary>
    void Start() {
        area = GeneralAreaState.CurrentAreaState as HeartAreaState;
        player = GameObject.FindGameObjectWithTag("Player");
        // Up to FirstTimeDistribution, Piper starts talking as soon as the room loads.
        if (area.AreaState <= HeartAreaState.State.FirstTimeDistribution) {
            piper.GetComponent<NPCDialog>().Execute(player);
        }
        if (area.AreaState >= HeartAreaState.State.SearchingConnie) {
            piper.GetComponent<NPCDialog>().npcName = "Piper";
            // Close runs before Lock so the door is never left open once the search for Connie has
            // started; at Done it is opened again below, as OnSpoken left it.
            exit.Close();
            exit.Lock();
        }
        if (area.AreaState >= HeartAreaState.State.SearchDiary) {
            connieDummy.SetActive(true);
            piper.GetComponent<SpriteRenderer>().flipX = false;
            piper.SetDialogState(puzzleFixedDialogState);
        }
        if (area.AreaState == HeartAreaState.State.SearchDiary) {
            trigger.SetActive(true);
            piper.GetComponent<Interactable>().Inactive = true;
        }
        if (area.AreaState == HeartAreaState.State.Done) {
            piper.SetDialogState(togetherDialogState);
            exit.Open();
            exit.canBeClosed = false;
        }
        if (area.AreaState >= HeartAreaState.State.PipePuzzleSolved) {
            // Connie fixed the pipe puzzle by herself.
            ActivateTanks(true);
        } else {
            // Piper is working hard.
            ActivateTanks(false);
        }
    }

    /// <summary>
    /// Each PipeRotator reports by its Id. The puzzle counts as solved only when every pipe in the
    /// room has reported and none is false.
    /// </summary>
    public void SetPipeState(int id, bool value) {
        pipeStates[id] = value;

        // Pipes are at the correct position.
        if (!pipeStates.ContainsValue(false) && pipeStates.Count == FindObjectsOfType<PipeRotator>().Length) {
            PipesSolved();
            ActivateTanks(true);
        } else {
            ActivateTanks(false);
        }
    }

    private void PipesSolved() {
        area.AreaState = HeartAreaState.State.PipePuzzleSolved;
        piper.SetDialogState(puzzleFixedDialogState);
        Singleton<Monologue>.Instance.ShowHint("I think I should check if the heater is running now.");
    }

    private void ActivateTanks(bool active) {
        foreach (var i in tanks) {
            LightSource lightSource = i.GetComponent<LightSource>();
            AudioSource audioSource = i.GetComponent<AudioSource>();
            if (active) {
                lightSource.strength = 0.9f;
                audioSource.Play();
            } else {
                lightSource.strength = 0.4f;
                audioSource.Pause();
            }
        }
    }

    /// <summary>
    /// Reaching Piper's together dialog finishes the room: the stage becomes Done, the exit opens
    /// and it can no longer be closed.
    /// </summary>
    public void OnSpoken() {
        if (piper.GetComponent<NPCDialog>().GetNextState() != null && piper.GetComponent<NPCDialog>().GetNextState() == togetherDialogState) {
            area.AreaState = HeartAreaState.State.Done;
            Singleton<GameState>.Instance.roomDone = GameState.Room.Heart;
            successSound.Play();
            exit.Open();
            exit.canBeClosed = false;
        }
        if (piper.GetComponent<NPCDialog>().GetNextState() == firstDialogState) {
            exit.Close();
            exit.Lock();
            area.AreaState = HeartAreaState.State.SearchingConnie;
        }
    }
}
