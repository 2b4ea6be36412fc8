/*
 * Destroys its object at start when the lungs story has already reached or passed the configured
 * beat.
 */
using UnityEngine;
using Yarn.Unity;

public class DebreeRemover : MonoBehaviour
{
    public LungsAreaState.StoryBeat beat;

    void Start()
    {
        if (((LungsAreaState)GeneralAreaState.CurrentAreaState).currentStoryBeat >= beat)
        {
            Destroy(this.gameObject);
        }
    }
}
