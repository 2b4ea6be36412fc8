/*
 * Box trigger that remembers the player while inside it and, on entry during Playing, runs the
 * IAction set as actingComponent. Enter and exit events outside Playing are ignored, so the
 * remembered player only changes during Playing.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class TriggerArea : MonoBehaviour
{
    /// <summary>
    /// Any component; Awake checks that it implements IAction and caches the cast.
    /// </summary>
    public Component actingComponent;
    private IAction action;

    private GameObject player;

    private BoxCollider2D boxCollider2D;

    public GameObject GetPlayerInArea()
    {
        return player;
    }

    private void OnValidate()
    {
        // The collider is looked up and made a trigger only while the field is empty.
        if (!boxCollider2D)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
            boxCollider2D.isTrigger = true;
        }
    }

    private void OnDrawGizmos()
    {
        // Draws a red box which represents the triggerArea's dimensions and position
        if (boxCollider2D != null)
        {
            Gizmos.color = new Color(1, 0, 0, 0.6f);
            Gizmos.DrawCube(transform.position + (Vector3)boxCollider2D.offset, boxCollider2D.size);
        }
    }

    private void Awake()
    {
        if (!actingComponent)
            return;
        // A wrong type logs an error naming its type instead of throwing; action then stays null,
        // and entries only record the player.
        if (typeof(IAction).IsAssignableFrom(actingComponent.GetType()))
        {
            action = (IAction)actingComponent;
        }
        else
        {
            Debug.LogError("'" + actingComponent.GetType() + "' doesn't implement interface IAction");
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "Player") return;
        if (Singleton<GameState>.Instance.currentState != GameState.State.Playing) return;

        player = other.gameObject;

        if (action == null) return;
        // The return value of Execute is ignored.
        action.Execute(player);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag != "Player") return;

        // Exits in other states keep the player recorded.
        if (Singleton<GameState>.Instance.currentState != GameState.State.Playing) return;

        player = null;
    }
}
