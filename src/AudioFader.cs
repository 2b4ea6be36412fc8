/*
 * Fades the attached AudioSource in or out over set times, scaling from the volume the source had
 * at Awake. FadeIn and FadeOut each start a coroutine. The coroutine waits at the end of each
 * frame until isFading clears, then sets it, so a fade started during another fade waits its turn
 * instead of changing the volume at the same time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioFader : MonoBehaviour
{
  public bool fadeInOnAwake = false;
  public float fadeInTime = 1.0f;
  public float fadeOutTime = 1.0f;

  /// <summary>
  /// Target volume, taken from the source in Awake, which both fades scale by.
  /// </summary>
  private float volume;

  private bool isFading;

  private AudioSource audioSource;

  public void Awake()
  {
    audioSource = GetComponent<AudioSource>();
    volume = audioSource.volume;
    if (fadeInOnAwake)
    {
      FadeIn();
    }
  }

  public void FadeIn()
  {
    StartCoroutine(DoFadeIn());
  }

  public void FadeOut()
  {
    StartCoroutine(DoFadeOut());
  }

  IEnumerator DoFadeOut()
  {
    while (isFading)
    {
      yield return new WaitForEndOfFrame();
    }
    isFading = true;

    audioSource.volume = volume;
    while (audioSource.volume > 0)
    {
      // Each frame removes deltaTime/fadeOutTime of the full volume: with volume 0.8 and
      // fadeOutTime 2, a 0.5 s frame takes off 0.2, so zero is reached after four such frames,
      // about 2 s.
      audioSource.volume -= (Time.deltaTime / fadeOutTime) * volume;
      yield return new WaitForEndOfFrame();
    }

    isFading = false;
  }

  IEnumerator DoFadeIn()
  {
    while (isFading)
    {
      yield return new WaitForEndOfFrame();
    }
    isFading = true;

    audioSource.volume = 0;
    while (audioSource.volume < volume)
    {
      audioSource.volume += (Time.deltaTime / fadeInTime) * volume;
      yield return new WaitForEndOfFrame();
    }

    isFading = false;
  }
}
