/*
 * Area state for the lungs area that tracks a story beat. A dialogue command advances the beat and
 * raises OnStoryBeatChange, and reaching Finale starts the source. During Finale, FixedUpdate
 * keeps the camera shaking.
 */
using UnityEngine;
using Yarn.Unity;

public class LungsAreaState : GeneralAreaState
{
  public enum StoryBeat
  {
    FirstEncounter,
    MissingCommandments,
    WakeUpCall1,
    SecondCommandment,
    WakeUpCall2,
    SearchingLastProof,
    CleaningTheFilter,
    Finale
  }

  public delegate void StoryBeatChange(StoryBeat beat);

  public StoryBeatChange OnStoryBeatChange;

  public bool grateOpened;

  public StoryBeat currentStoryBeat;

  public AudioSource source;

  /// <summary>
  /// Casts the shared current area state, so it works only while the current area is a
  /// LungsAreaState; otherwise the cast throws.
  /// </summary>
  public static LungsAreaState Instance => (LungsAreaState)CurrentAreaState;

  protected override void InitializeState()
  {
    // Empty for now
  }

  private void FixedUpdate()
  {
    // Checking shaking first applies the shake settings once, and again only if something turns
    // shaking off.
    if (currentStoryBeat == StoryBeat.Finale && !CameraFollow.Instance.shaking)
    {
      CameraFollow.Instance.shaking = true;
      CameraFollow.Instance.shakeFrequency = 6f;
      CameraFollow.Instance.shakeStrength = 0.2f;
    }
  }

  public void ShowHint()
  {
    if (currentStoryBeat == StoryBeat.SecondCommandment)
      Monologue.Instance.ShowHint(
        "I probably should check the cult leaders room before searching the third commandment.", 4f);
  }

  [YarnCommand("advanceStory")]
  public void AdvanceStory(string[] arguments)
  {
    // Moves to the next declared beat, since the values run from 0 to 7 in order; from Finale it
    // goes past the named values.
    currentStoryBeat += 1;
    OnStoryBeatChange?.Invoke(currentStoryBeat);

    if (currentStoryBeat == StoryBeat.Finale)
    {
      source.Play();
    }
  }
}
