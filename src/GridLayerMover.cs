using UnityEngine;
using UnityEngine.Tilemaps;

[ExecuteInEditMode]
/// <summary>
/// Finds all Tilemaps, one should put it on the grid where every tilemap is colliding, and moves their sorting order
/// down so that the light area would be above the furnitre and floor, but under npc, player and other dynamic
/// objects. So that those will not be lit from the nearest light source.
/// </summary>
public class GridLayerMover : MonoBehaviour
{
    bool done;

    private void OnEnable()
    {
        // Guards against shifting a second time in this instance. Nothing here undoes the shift.
        if (done)
        {
            enabled = false;
            return;
        }

        // Move sortling orders down to make it work properly
        TilemapRenderer[] renderers = transform.GetComponentsInChildren<TilemapRenderer>();
        foreach (TilemapRenderer renderer in renderers)
        {
            // Example: sorting order 5 becomes -95.
            renderer.sortingOrder = renderer.sortingOrder - 100;
        }

        done = true;
        // Disables itself after a single pass, including in edit mode.
        enabled = false;

        Debug.Log("Layers moved. You can now remove the GridLayerMover component from the grid");
    }
}
