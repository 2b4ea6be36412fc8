using UnityEngine;

/// <summary>
/// The AudioSource is forced to loop and not play on awake, so each clip change is done only
/// through PlayAmbiance.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AmbientSound: Singleton<AmbientSound> {

	public AudioSource ambienceAudioSource;
	public float volume = 1f;
	public float fadeTime = 1f;
	private AudioClip nextAmbiance;
	private bool fadeInNextClip;
	private bool initialized;

	private void Start() {
		Initialize();
	}

	/// <summary>
	/// Runs once. PlayAmbiance can call it before Start when another object's Start asks for
	/// ambience first.
	/// </summary>
	private void Initialize() {
		if(initialized) {
			return;
		}
		initialized = true;
		// get the audio source component
		ambienceAudioSource = GetComponent<AudioSource>();

		// set the properties
		ambienceAudioSource.spatialize = false;
		ambienceAudioSource.loop = true; // background music, loop over and over
		ambienceAudioSource.playOnAwake = false; // don't play if you want to schedule stuff to play at times
	}


	public void PlayAmbiance(AudioClip audioClip) {
		if(ambienceAudioSource == null) {
			Initialize();
		}

		// Asking again for the clip that is already playing does nothing, so re-entering a room
		// does not restart its ambience.
		if(ambienceAudioSource.isPlaying && ambienceAudioSource.clip == audioClip) {
			return;
		}

		if(ambienceAudioSource.isPlaying) {
			// fade out last clip
			FadeToNext(audioClip);
		}
		else {
			FadeIn(audioClip);
		}		
	}

	public void FadeOut() {
		if(ambienceAudioSource.isPlaying) {
			// A fade-in still running would undo the fade-out each frame, so it stops here.
			StopAllCoroutines();
			StartCoroutine(DoFadeOut());
		}
		else if(fadeInNextClip) {
			FadeIn(nextAmbiance);
		}
	}

	private System.Collections.IEnumerator DoFadeOut() {
		while(ambienceAudioSource.volume > 0) {
			// Volume drops by `volume` per `fadeTime` seconds. With volume 1 and fadeTime 1 at 60
			// fps, that is about 0.017 per frame.
			ambienceAudioSource.volume -= Time.deltaTime / fadeTime * volume;
			yield return null;
		}
		// Once the volume reaches zero, the queued clip starts.
		if(fadeInNextClip) {
			FadeIn(nextAmbiance);
		}
	}

	/// <summary>
	/// The clip is stored first so that FadeOut, or DoFadeOut when it ends, can start it.
	/// </summary>
	public void FadeToNext(AudioClip audioClip) {
		nextAmbiance = audioClip;
		fadeInNextClip = true;

		FadeOut();
	}

	private void FadeIn(AudioClip audioClip) {
		if(ambienceAudioSource.isPlaying) {
			ambienceAudioSource.Stop();
		}
		// Starts silent so that DoFadeIn can ramp up from zero.
		ambienceAudioSource.volume = 0;
		ambienceAudioSource.clip = audioClip;
		ambienceAudioSource.Play();

		StartCoroutine(DoFadeIn());

		// Clears the queue so a later FadeOut does not start this clip again.
		if(fadeInNextClip) {
			fadeInNextClip = false;
			nextAmbiance = null;
		}
	}

	private System.Collections.IEnumerator DoFadeIn() {
		while(ambienceAudioSource.volume < volume) {
			ambienceAudioSource.volume += Time.deltaTime / fadeTime * volume;
			yield return null;
		}
		// Clamps the last step, which can overshoot the target volume.
		ambienceAudioSource.volume = volume;
	}


}
