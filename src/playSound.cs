/*
 * The Yarn commands playSound and stopSound start and stop this object's AudioSource clip,
 * ignoring their arguments.
 */
using UnityEngine;
using Yarn.Unity;

[RequireComponent(typeof(AudioSource))]
public class playSound : MonoBehaviour
{
    private AudioSource thisSound;
    
    [YarnCommand("playSound")]

    public bool PlaySound(string[] arguments)
    {
        thisSound = GetComponent<AudioSource>();
        thisSound.Play();

        return true;
    }

    [YarnCommand("stopSound")]

    public bool StopSound(string[] arguments)
    {
        thisSound = GetComponent<AudioSource>();
        thisSound.Stop();

        return true;
    }



}
