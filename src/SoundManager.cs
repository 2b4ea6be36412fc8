/*
 * Persistent singleton that plays clips through one AudioSource, given either directly or by
 * Resources name. Clips loaded by name are cached in a dictionary, and two door sounds are
 * preloaded on start. Each play call first initializes the source if it is still missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
  Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
  AudioSource audioSource;

  void Start()
  {
    DontDestroyOnLoad(gameObject);
    Initialize();
  }

  void Initialize()
  {
    audioSource = GetComponent<AudioSource>();
    if (audioSource == null)
    {
      audioSource = gameObject.AddComponent<AudioSource>();
    }

    WarmUp();
  }

  public void PlayOneShot(AudioClip audioClip)
  {
    if (audioSource == null)
    {
      Initialize();
    }

    audioSource.PlayOneShot(audioClip);
  }

  public void PlayOneShot(string resourceName)
  {
    if (audioSource == null)
    {
      Initialize();
    }

    if (!audioClips.ContainsKey(resourceName))
    {
      // A name not found in Resources is logged and not cached, so each later call for it tries to
      // load again.
      if (!LoadResource(resourceName))
      {
        Debug.LogError($"Audio Clip \"{resourceName}\" was not found in the Resources folder");
        return;
      }
    }

    audioSource.PlayOneShot(audioClips[resourceName]);
  }

  bool LoadResource(string resourceName)
  {
    // Returning early for cached names keeps WarmUp, which runs on every Initialize, from making
    // Add throw on duplicate keys.
    if (audioClips.ContainsKey(resourceName))
      return true;

    var newClip = Resources.Load<AudioClip>(resourceName);
    if (newClip == null)
      return false;

    audioClips.Add(resourceName, newClip);

    return true;
  }

  // Preload common used audio
  void WarmUp()
  {
    LoadResource("snd_DoorOpen");
    LoadResource("snd_DoorLocked");
  }
}
