/*
 * On each FixedUpdate, packs this light's position, pulsing radius and strength into a Vector4. It
 * adds that to LightTextureCreator's shared list, which feeds the light texture.
 */
using UnityEngine;

public class LightSource : MonoBehaviour
{
    public float averageRadius = 4;
    public float frequency = 1;
    public float amplitude = 2;
    [Range(0f, 1f)]
    public float strength = 1;

    private Vector4 info;
    private float startTime;

    [HideInInspector]
    public Transform transform;

    private float Radius
    {
        get
        {
            // While playing, the radius swings around averageRadius by amplitude/2; with defaults
            // 4 and 2 at frequency 1 it runs between 3 and 5 once per second. In the editor it
            // stays at averageRadius.
            return Application.isPlaying ? averageRadius + Mathf.Sin((Time.time + startTime) * frequency * Mathf.PI * 2) * amplitude * 0.5f : averageRadius;
        }
    }

    void Start()
    {
        // A random phase of up to one second, so lights with equal frequency sit at different
        // points of their cycle.
        startTime = Random.Range(0f, 1f);

    }

    private void FixedUpdate()
    {
        UpdateLightInfo();
        PushLightInfo();
    }

    public void UpdateLightInfo()
    {
        info = new Vector4(transform.position.x, transform.position.y, Radius, strength);
    }

    public void PushLightInfo()
    {
        LightTextureCreator.PushLightInfo(info);
    }

    private void OnValidate()
    {
        // This field hides Component.transform and is only assigned here, on validation.
        transform = GetComponent<Transform>();
    }
}
