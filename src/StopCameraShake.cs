/*
 * Turns off camera shake when this object starts.
 */
using UnityEngine;

public class StopCameraShake : MonoBehaviour
{
    void Start()
    {
        FindObjectOfType<CameraFollow>().shaking = false;
        
    }
}
