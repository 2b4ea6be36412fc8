/*
 * Plays the filter-cleaning cutscene for the lungs area. Once the area is at the CleaningTheFilter
 * beat, it switches the game state to Dialog and fades to black. Behind the black it swaps the
 * dirty and clean filter objects and moves the leader, the cultists and the player. It then fades
 * back, returns to Playing and opens the leader's dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

public class AirFilterCutscene : MonoBehaviour
{
    public AudioSource cleaningSound;
    public teleportNPC airFilterDirty;
    public teleportNPC airFilterClean;
    public teleportNPC leader;
    public teleportNPC[] cultists2Teleport;

    public NPCDialog leaderDialog;

    public void StartCleaningCutscene()
    {
        // Any other story beat makes the call do nothing; the cast requires the current area state
        // to be a LungsAreaState.
        if(((LungsAreaState)GeneralAreaState.CurrentAreaState).currentStoryBeat == LungsAreaState.StoryBeat.CleaningTheFilter)
        {
            Singleton<GameState>.Instance.currentState = GameState.State.Dialog;
            StartCoroutine(CleaningTheFilter());
        }
    }

    IEnumerator CleaningTheFilter()
    {
        yield return Singleton<PostProcessLighting>.Instance.FadeInColor(Color.black, 2);
        cleaningSound.Play();
        airFilterClean.teleport();
        airFilterDirty.teleport();
        leader.teleport();

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // The player is placed at this component's own position while the screen is black.
        player.transform.position = this.transform.position;

        foreach(teleportNPC t in cultists2Teleport)
        {
            t.teleport();
        }

        Singleton<SoundManager>.Instance.PlayOneShot("snd_roomComplete");
        yield return new WaitForSeconds(7);
        // The method ignores its argument, so null is passed; FindObjectOfType takes the first
        // active FilterSFX.
        FindObjectOfType<FilterSFX>().SwitchToCleanFilter(null);
        yield return Singleton<PostProcessLighting>.Instance.FadeOutColor(Color.black, 2);
        Singleton<GameState>.Instance.currentState = GameState.State.Playing;

        // Dialog starts only after the state is back to Playing, since NPCDialog.Execute does
        // nothing while the state is Dialog.
        leaderDialog.Execute(player);
    }
}
