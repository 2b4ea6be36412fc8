/*
 * Editor gizmo that, on every draw, copies this object's position into coordinates and outlines a
 * green half-unit square there.
 */
using UnityEngine;


public class teleporterGizmo : MonoBehaviour
{
    public Vector2 coordinates;

    void OnDrawGizmos()
    {
        coordinates = GetComponent<Transform>().transform.position;
        Gizmos.color = Color.green;
        Vector2 size = new Vector2(0.5f, 0.5f);
        Gizmos.DrawWireCube(coordinates, size);
    }
}
