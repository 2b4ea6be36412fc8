/*
 * Plays a random footstep clip at fixed intervals while PlayerMovement reports nonzero movement.
 * Start adds a separate AudioSource for the steps, and Update counts a timer down while moving. On
 * stopping, the timer is zeroed and the sound cut, so the first step plays at once when movement
 * resumes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(PlayerMovement))]
public class Footsteps : MonoBehaviour
{
  public AudioClip[] footStepSounds;
  public float stepDelay = 0.4f;
  public float volume = 0.5f;

  PlayerMovement playerMovement;
  float timeToPlay;
  bool moving;
  AudioSource stepAudioSource;

  // Start is called before the first frame update
  void Start()
  {
    playerMovement = this.GetComponent<PlayerMovement>();
    stepAudioSource = this.gameObject.AddComponent<AudioSource>();
    stepAudioSource.volume = volume;
    stepAudioSource.loop = false;
    stepAudioSource.playOnAwake = false;
  }

  // Update is called once per frame
  void Update()
  {
    moving = playerMovement.movement.x != 0 || playerMovement.movement.y != 0;
    if (moving)
    {
      timeToPlay -= Time.deltaTime;

      if (timeToPlay <= 0)
      {
        PlayRandomStepSound();
        // Adding rather than assigning keeps the overshoot: with stepDelay 0.4, a timer at -0.05
        // becomes 0.35, so steps keep an even pace.
        timeToPlay += stepDelay;
      }
    }
    else
    {
      timeToPlay = 0;
      stepAudioSource.Stop();
    }
  }

  void PlayRandomStepSound()
  {
    var currentVolume = stepAudioSource.volume;
    stepAudioSource.volume = volume;
    stepAudioSource.PlayOneShot(footStepSounds[Random.Range(0, footStepSounds.Length)]);
    stepAudioSource.volume = currentVolume;
  }
}
