/*
 * Fades a puddle sprite's alpha toward clear or opaque, pausing or playing its sound to match.
 * PipeRotator calls FadeOut when its pipe is correct and FadeIn otherwise.
 */
using UnityEngine;

public class Puddle : MonoBehaviour {

    private SpriteRenderer sprite;

    public float fadeIntensity = 0.8f;

    private AudioSource audioSource;

    private float dir = -1f;

    private bool fade = false;

    public void Awake() {
        audioSource = GetComponent<AudioSource>();
        sprite = GetComponent<SpriteRenderer>();
    }

    public void FadeOut() {
        dir = -1f;
        fade = true;
        audioSource.Pause();
    }

    public void FadeIn() {
        dir = 1f;
        fade = true;
        audioSource.Play();
    }

    public void Hide() {
        sprite.enabled = false;
    }

    void Update() {
        if (!fade) return;
        float a = sprite.color.a;
        a = a + fadeIntensity * Time.deltaTime * dir;
        // The fade stops just short of 0 or 1, because the step that would cross a bound is never
        // applied.
        if (a <= 0 || a >= 1) {
            fade = false;
            return;
        }
        sprite.color = new Color(255, 255, 255, a);
    }
}
