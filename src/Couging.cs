/*
 * Animator state behaviour that counts update calls while its state is active. Once the count
 * reaches intervalOfCough, it sets the Coughing bool and plays coughSound. Leaving the state
 * clears the bool and resets the count only if a cough happened.
 */
using UnityEngine;

public class Couging : StateMachineBehaviour
{
  public int Coughtrigger = 0;
  public int intervalOfCough = 600;

  public AudioClip coughSound;

  bool canCough = false;

  private Animator animator;
  private AudioSource audioSource;

  void Start()
  {
    audioSource = this.animator.gameObject.GetComponent<AudioSource>();

    animator.SetBool("Coughing", false);
    Coughtrigger = 0;
    canCough = false;
  }

  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    // Start never runs on a state machine behaviour, so the audio source is taken here.
    if (audioSource == null)
      audioSource = animator.gameObject.GetComponent<AudioSource>();
    // The count is per update call, not per second, so the interval depends on frame rate; once
    // reached, each further update plays the sound again until the state exits.
    Coughtrigger++;
    if (Coughtrigger >= intervalOfCough)
    {
      animator.SetBool("Coughing", true);
      audioSource.PlayOneShot(coughSound);
      canCough = true;
    }
  }

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    if (canCough == true)
    {
      animator.SetBool("Coughing", false);
      canCough = false;
      Coughtrigger = 0;
    }
  }
}
