using UnityEngine;

public class AmbientSoundController : MonoBehaviour
{
    public AudioClip ambienceSound;

    // Start is called before the first frame update
    void Start()
    {
        // Asks the shared ambience player for this scene's clip when the scene starts.
        Singleton<AmbientSound>.Instance.PlayAmbiance(ambienceSound);
    }
}
