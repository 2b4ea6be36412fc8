/*
 * Moves a crushing piston up and down along an animation curve and harms a player standing in its
 * trigger area while it descends.
 */
using UnityEngine;

[RequireComponent(typeof(DangerousObject))]
public class Piston : MonoBehaviour {
    public AnimationCurve curve;
    public WrapMode wrapping = WrapMode.PingPong;

    public float max = 5;
    public float min = 0;
    [Range(0, 1)]
    public float controlValue = 0.5f;
    [Range(0, 1)]
    public float groundedValue = 0.1f;

    public float speed = 1;

    private float time;
    private float initPosition;
    private float previousY;

    public bool activated = true;

    public TriggerArea trigger;
    public DangerousObject dangerousObject;

    private bool alreadyPlayed = true;

    public AudioSource audioSource;

    void OnValidate() {
        if (curve == null) return;
        curve.postWrapMode = wrapping;
    }

    void Start() {
        initPosition = transform.position.y;
    }

    void FixedUpdate() {
        if (curve == null) return;
        if (!activated) return;
        float value = curve.Evaluate(time);
        float y = Mathf.Lerp(min, max, value);
        // Danger band: with min 0, max 5, grounded 0.1 and control 0.5, the player is hit only
        // while y lies between 0.5 and 2.5 and the curve value is falling. One hit deactivates the
        // piston.
        if (y < Mathf.Lerp(min, max, controlValue)
                && y > Mathf.Lerp(min, max, groundedValue)
                && (previousY - value) > 0f) {
            GameObject player = trigger.GetPlayerInArea();
            if (player) {
                dangerousObject.Execute(player);
                activated = false;
            }
        }

        // The landing sound plays once per stroke and is rearmed when y climbs to within 0.2 of
        // max.
        if (!alreadyPlayed && y <= Mathf.Lerp(min, max, groundedValue)) {
            audioSource.Play();
            alreadyPlayed = true;
        }

        if (alreadyPlayed && y >= (max - 0.2f)) {
            alreadyPlayed = false;
        }

        transform.position = new Vector2(transform.position.x, initPosition + y);
        // previousY holds the curve value rather than y, which is what the falling check compares
        // against.
        previousY = value;
        time += Time.deltaTime * speed;

    }
}
