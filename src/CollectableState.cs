/*
 * Saved record of one collectable item: its change state, the build index of its scene and its
 * world position and rotation.
 */
using UnityEngine;

public class CollectableState
{
    public CollectableStateType State { get; set; }
    public Vector3 Position { get; set; }
    public Quaternion Rotation { get; set; }
    public Item Item { get; set; }
    public int SceneID { get; set; }

    /// <summary>
    /// Defaults describe an item that has not changed, with no item, zero pose and SceneID -1.
    /// </summary>
    public CollectableState()
    {
        State = CollectableStateType.Unchanged;
        Position = Vector3.zero;
        Rotation = Quaternion.identity;
        Item = null;
        SceneID = -1;
    }
}
