/*
 * Lets the player take the diary from the bookshelf only while the heart area is at the
 * SearchDiary stage. Taking it advances the area to GotDiary, hides the trigger and makes the
 * piper Interactable active again. Earlier and later stages only show a hint and return false.
 */
using UnityEngine;

public class Bookshelf : MonoBehaviour, IAction {
    private HeartAreaState state;

    public Item diary;

    public GameObject trigger;

    private Interactable interactable;

    public Interactable piper;

    void Start() {
        state = GeneralAreaState.CurrentAreaState as HeartAreaState;
        interactable = GetComponent<Interactable>();
        // Past SearchDiary the diary is already taken, so the shelf stays inert when the room is
        // loaded again.
        if (state.AreaState > HeartAreaState.State.SearchDiary) {
            interactable.Inactive = true;
        }
    }

    public bool Execute(GameObject player) {
        if (state.AreaState < HeartAreaState.State.SearchDiary) {
            Singleton<Monologue>.Instance.ShowHint("Is this Pipers Diary? I should leave it here.", 4f);
            return false;
        } else if (state.AreaState == HeartAreaState.State.SearchDiary) {
            player.GetComponent<Collector>().PickUp(diary);
            state.AreaState = HeartAreaState.State.GotDiary;
            trigger.SetActive(false);
            piper.Inactive = false;
            Singleton<Monologue>.Instance.ShowHint("I’m sure there is something here that will help me.", 4f);
            return true;
        } else if (state.AreaState > HeartAreaState.State.SearchDiary) {
            Singleton<Monologue>.Instance.ShowHint("I already have a piece of evidence.");
            return false;
        }
        return false;
    }
}
