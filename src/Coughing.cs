/*
 * Plays a cough animation and sound at random intervals while the animator's Vertical and
 * Horizontal floats are both zero. Each FixedUpdate checks for idle. Becoming idle draws a fresh
 * delay, and elapsed time grows only while idle, so any movement restarts the wait at the next
 * idle start.
 */
using System.Collections;
using UnityEngine;

public class Coughing : MonoBehaviour
{
  private const string COUGH_ANIM_TRIGGER = "Coughing";
  public int coughStage;

  public AudioClip[] coughSounds;

  public float minDelay = 4f;
  public float maxDelay = 6f;
  public float audioDelay = 0.5f;

  Animator animator;
  float delay;
  float elapsedTime = 0f;
  AudioSource audioSource;
  bool coughTimerActive;

  private float vertical;
  private float horizontal;

  private void Start()
  {
    animator = GetComponent<Animator>();
    audioSource = GetComponent<AudioSource>();
  }

  private void FixedUpdate()
  {
    vertical = animator.GetFloat("Vertical");
    horizontal = animator.GetFloat("Horizontal");

    bool isIdle = vertical == 0 && horizontal == 0;
    if (!coughTimerActive)
    {
      if (isIdle)
      {
        coughTimerActive = true;
        SetNextCought();
      }
    }

    // Leaving idle clears the flag, so the next idle frame draws a new delay instead of resuming
    // the old count.
    coughTimerActive = isIdle;

    if (coughTimerActive)
    {
      elapsedTime += Time.deltaTime;

      if (elapsedTime >= delay)
      {
        animator.SetTrigger("Cough");
        StartCoroutine(PlayCoughSound());
        SetNextCought();
      }
    }
  }

  IEnumerator PlayCoughSound()
  {
    yield return new WaitForSeconds(audioDelay);
    // coughStage picks the clip, so it must be a valid index into coughSounds.
    audioSource.PlayOneShot(coughSounds[coughStage]);

  }

  void SetNextCought()
  {
    // Float Random.Range includes both ends, so the defaults give a delay from 4 to 6 seconds.
    delay = Random.Range(minDelay, maxDelay);
    elapsedTime = 0f;
  }
}
