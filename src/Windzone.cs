/*
 * Drives an AreaEffector2D's force from an animation curve over time while in INITIAL mode, and
 * matches particle alpha and sound volume to the same curve value. Any other mode set through
 * SetMode freezes all three at their last values.
 */
using UnityEngine;

[RequireComponent(typeof(AreaEffector2D))]
public class Windzone : MonoBehaviour
{
    public AnimationCurve curve;
    public WrapMode wrapping = WrapMode.PingPong;

    public int min = 0;
    public int max = 200;

    public float speed = 1;

    private float time = 0;

    [HideInInspector]
    [SerializeField]
    private AreaEffector2D effector;

    [Header("Particles")]
    public ParticleSystem particles;

    [Header("Sound")]
    public AudioSource sound;
    [Range(0, 1)]
    public float minVolume = 0;
    [Range(0, 1)]
    public float maxVolume = 1;

    [Header("Mode")]
    public WindEngineMode mode;
    public void SetMode(WindEngineMode mode)
    {
        this.mode = mode;
    }


    void Awake()
    {
        effector = GetComponent<AreaEffector2D>();
    }

    void FixedUpdate()
    {
        if (curve == null)
        {
            return;
        }

        if (mode != WindEngineMode.INITIAL)
        {
            return;
        }

        var value = curve.Evaluate(time);

        // Maps the curve value onto min..max: with the defaults 0 and 200, a value of 0.25 gives a
        // force of 50.
        effector.forceMagnitude = value * (max - min) + min;

        if (particles != null)
        {
            var main = particles.main;
            // The curve value becomes the particles' start alpha.
            main.startColor = new Color(1, 1, 1, value);
        }

        if (sound != null)
        {
            // Volume uses the same value on its own range: with 0.2 and 1, a value of 0.5 gives
            // 0.6.
            sound.volume = value * (maxVolume - minVolume) + minVolume;
        }

        // Time advances by speed per second of frame time; the curve's wrap mode decides what
        // follows its last key.
        time += Time.deltaTime * speed;
    }

    void OnValidate()
    {
        if (curve == null)
        {
            return;
        }

        // Only the post-wrap mode is set, so it governs times after the last key; PingPong runs
        // the curve back and forth.
        curve.postWrapMode = wrapping;
    }
}
