/*
 * Plays the air filter's looping sound, choosing the broken or working clip by story beat at
 * start, and fades its volume by the player's distance from a fixed point. The Yarn command
 * cleanFilter, which the cleaning cutscene also calls, switches to the working clip.
 */
using UnityEngine;
using Yarn.Unity;

[RequireComponent(typeof(AudioSource))]
public class FilterSFX : MonoBehaviour
{
    public Vector3 soundCenter;
    public AudioSource source;

    public AudioClip notWorking;
    public AudioClip working;

    public float maxDistance = 50;

    Transform player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The working clip plays from the Finale beat onward.
        if(((LungsAreaState)GeneralAreaState.CurrentAreaState).currentStoryBeat < LungsAreaState.StoryBeat.Finale)
        {
            source.clip = notWorking;
        } else
        {
            source.clip = working;
        }

        source.Play();
    }

    private void FixedUpdate()
    {
        // Compares squared distance with maxDistance: with maxDistance 50, volume is 1 up to a
        // squared distance of 50 and falls linearly to 0 at 100.
        source.volume = 1 - Mathf.Clamp01(((soundCenter - player.position).sqrMagnitude - maxDistance) / maxDistance);
    }

    [YarnCommand("cleanFilter")]
    public void SwitchToCleanFilter(string[] args)
    {
        // Always switches to the working clip, never back.
        source.clip = working;
        source.Play();
    }

    /// <summary>
    /// Marks soundCenter in the scene view so the fade origin can be placed.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(soundCenter, .5f);
    }
}
