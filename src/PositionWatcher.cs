/*
 * Saves and restores this object's 2D position in the current area state, keyed by name and
 * position. Start restores a saved position or records the current one, and OnDestroy writes the
 * final position back.
 */
using UnityEngine;

public class PositionWatcher : MonoBehaviour
{
  private Position position;
  private int id;

  // Start is called before the first frame update
  void Start()
  {
    // The ID comes from the starting position, so the object must start where it was first placed
    // to find its record.
    id = GameObjectUtil.GeneratePersistentID(this.gameObject);
    position = new Position(transform.position);

    var state = GeneralAreaState.CurrentAreaState.GetStateFor<Position>(id);
    if (state == null)
    {
      position.value = transform.position;
      GeneralAreaState.CurrentAreaState.SetState(id, position);
    }
    else
    {
      transform.position = state.value;
    }
  }

  void OnDestroy()
  {
    position.value = transform.position;
    GeneralAreaState.CurrentAreaState.SetState(id, position);
  }

  private class Position
  {
    public Vector2 value;

    public Position(Vector2 pos)
    {
      value = pos;
    }
  }
}
