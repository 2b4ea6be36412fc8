/*
 * Keeps a world-space rectangle that bounds the camera and publishes it through a static property
 * that CameraFollow reads. The corners are entered relative to this object, drawn as a red wire
 * box in the editor, and put back in order on every inspector edit. At Start they are shifted into
 * world space and copied into the shared static.
 */
using UnityEngine;

public class CameraConstraint : MonoBehaviour
{
    private static ConstraintCoordinates current;

    public ConstraintCoordinates coordinates;

    public static ConstraintCoordinates Current => current;

    private void Start()
    {
        // Up to here the corners are offsets from this object; adding the position turns them into
        // world coordinates.
        coordinates.upperLeftCorner += (Vector2)transform.position;
        coordinates.lowerRightCorner += (Vector2)transform.position;
        // The struct is copied into the static, so the constraint that starts last is the one the
        // camera uses.
        current = coordinates;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The center is the object position plus the midpoint of the corners; for example, corners
        // (-5, 3) and (5, -3) give a box centered on the object with width 10 and height -6, since
        // the lower y is the smaller one.
        Vector2 position = (Vector2)transform.position + (coordinates.upperLeftCorner + coordinates.lowerRightCorner) / 2;
        float width = coordinates.lowerRightCorner.x - coordinates.upperLeftCorner.x;
        float height = coordinates.lowerRightCorner.y - coordinates.upperLeftCorner.y;
        Vector2 size = new(width, height);
        Gizmos.DrawWireCube(position, size);
    }

    private void OnValidate()
    {
        // Swaps the x values so the upper-left corner is always to the left of the lower-right
        // one.
        if (coordinates.upperLeftCorner.x > coordinates.lowerRightCorner.x)
        {
            float tempX = coordinates.upperLeftCorner.x;
            coordinates.upperLeftCorner.x = coordinates.lowerRightCorner.x;
            coordinates.lowerRightCorner.x = tempX;
        }

        // Swaps the y values so the upper-left corner is always above, with y growing upward.
        if (coordinates.upperLeftCorner.y < coordinates.lowerRightCorner.y)
        {
            float tempY = coordinates.upperLeftCorner.y;
            coordinates.upperLeftCorner.y = coordinates.lowerRightCorner.y;
            coordinates.lowerRightCorner.y = tempY;
        }
    }

    [System.Serializable]
    public struct ConstraintCoordinates
    {
        public Vector2 upperLeftCorner;
        public Vector2 lowerRightCorner;
    }
}
