/*
 * Moves the camera every physics step toward a target plus an offset. An optional sideways shake
 * is added to that position, and it is clamped inside the current CameraConstraint rectangle while
 * playing. The camera then eases toward it with Lerp, or jumps there. During dialog the offset
 * comes from dialogueOffset but keeps the fixed y and z, and the Camera component is cached by
 * OnValidate.
 */
using UnityEngine;

public class CameraFollow : Singleton<CameraFollow>
{
    /// <summary>
    /// Fixed y and z offsets; z -10 keeps the camera behind the z = 0 plane.
    /// </summary>
    private static int yOffset = 1;
    private static int zOffset = -10;

    public Transform target;
    public Vector3 dialogueOffset;
    public float smoothSpeed = 8;

    private Vector3 offset;

    [SerializeField, HideInInspector]
    private Camera camera;

    [Header("Screen Shake")]
    public bool shaking = false;
    public float shakeStrength = 0.2f;
    public float shakeFrequency = 2f;
    private float shakeTime = 0;

    private void FixedUpdate()
    {
        FollowTarget();
    }

    /// <summary>
    /// With smoothPosition false the camera snaps straight to the desired position instead of
    /// easing toward it.
    /// </summary>
    public void FollowTarget(bool smoothPosition = true)
    {
        // Update offset
        if (GameState.Instance.currentState == GameState.State.Dialog)
        {
            // Set offset to dialogue offset
            offset = dialogueOffset;
            // Only the x of dialogueOffset survives, because y and z are overwritten here.
            offset.z = zOffset;
            offset.y = yOffset;
        }
        else
        {
            // Set default offset
            offset = new Vector3(0, yOffset, zOffset);
        }

        Vector3 desiredPosition = target.position + offset;

        // Without shaking, shakeTime resets to 0, so the next shake starts at sin(0) = 0 with no
        // jump.
        if (shaking)
            ApplyShaking(ref desiredPosition);
        else
            shakeTime = 0;

        // No clamping happens during a scene transition.
        if (GameState.Instance.currentState != GameState.State.SceneTransition)
            ApplyConstraints(ref desiredPosition);

        // Lerp with t = smoothSpeed * deltaTime covers a fixed share of the remaining distance
        // each step; with 8 and a 0.02 step, that is 16 percent. Inside FixedUpdate,
        // Time.deltaTime returns the fixed step.
        if (smoothPosition)
        {
            // Translate position
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);
            transform.position = smoothedPosition;
        }
        else
        {
            transform.position = desiredPosition;
        }
    }

    private void ApplyShaking(ref Vector3 desiredPosition)
    {
        // Sideways offset is sin(t * pi * frequency) * strength; frequency 2 gives one full swing
        // per second with an amplitude of 0.2.
        desiredPosition.x += Mathf.Sin(shakeTime * Mathf.PI * shakeFrequency) * shakeStrength;
        shakeTime += Time.fixedDeltaTime;
    }

    private void ApplyConstraints(ref Vector3 desiredPosition)
    {
        // The clamp applies only in Playing, so dialog and cutscene framing can leave the
        // rectangle.
        if (GameState.Instance.currentState != GameState.State.Playing)
            return;

        var coordinates = CameraConstraint.Current;
        // Equal corners mean no bounds, and that includes the all-zero default before any
        // CameraConstraint has started.
        if (coordinates.lowerRightCorner == coordinates.upperLeftCorner)
            return;

        // Half the view height is the orthographic size, and half the width scales it by the
        // aspect ratio; size 5 at 1920x1080 gives about 8.89.
        float distanceY = camera.orthographicSize;
        float distanceX = distanceY * Screen.width / Screen.height;

        // The clamp keeps each view edge inside the rectangle. If the rectangle is smaller than
        // the view, min exceeds max and Mathf.Clamp returns one of the two bounds.
        desiredPosition.x = Mathf.Clamp(desiredPosition.x, coordinates.upperLeftCorner.x + distanceX, coordinates.lowerRightCorner.x - distanceX);
        desiredPosition.y = Mathf.Clamp(desiredPosition.y, coordinates.lowerRightCorner.y + distanceY, coordinates.upperLeftCorner.y - distanceY);
    }

    //Editor Helpers
    private void OnValidate()
    {
        // The Camera is stored in a hidden serialized field, so it is saved with the object and is
        // there at runtime without a lookup.
        camera = GetComponent<Camera>();
    }
}
