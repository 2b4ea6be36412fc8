using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interactor is the element that reaches a interactable, this script should be in the player. Also this script is in charge to watch the act of interact the game need
/// </summary>
public class Interactor : MonoBehaviour
{
  /// <summary>
  /// The size of the circle interactor, is is modifiable due some changes on the playthrough
  /// </summary>
  public CircleCollider2D interactorCollider;

  /// <summary>
  /// (Optional) The gameobject of the player instance, need it if the interactable implements the follow the interactor
  /// </summary>
  public GameObject player;

  /// <summary>
  /// The key to interact
  /// </summary>
  public KeyCode interactionKey = KeyCode.E;

  /// <summary>
  /// The interactables that are with the range of the interactor
  /// </summary>
  [Header("Info")]
  public List<Interactable> interactables = new List<Interactable>();

  /// <summary>
  /// The current interactable that is aiming(most nearest one).
  /// </summary>
  public Interactable aimingInteractable;

  private InputMaster inputActions;

  private void Awake()
  {
    inputActions = new InputMaster();
    // The player is optional: without it, distances are measured from this object, which should
    // be the player.
    if (player == null)
      player = gameObject;

    inputActions.Player.Interact.performed += (ctx) => Interact();
  }

  private void Update()
  {
    CheckNearestInteractable();
  }

  /// <summary>
  /// Execute a events in the aiming interacteable. Call it when the action to interact is expected
  /// </summary>
  /// <returns>A boolean. Returns true if the interaction was successfully received.</returns>
  private bool Interact()
  {
    // Interaction works only in Playing state.
    if (Singleton<GameState>.Instance.currentState != GameState.State.Playing)
    {
      return false;
    }

    if (!aimingInteractable)
    {
      Debug.Log("Nothing to interact");
      return false;
    }

    return aimingInteractable.OnInteract(player);
  }

  /// <summary>
  /// Evaluate which is best interactable and apply focus to it.
  /// </summary>
  public void CheckNearestInteractable()
  {
    Interactable nearest = GetNearestInteractable();

    // Avoid the next instructions on double aiming
    if (aimingInteractable == nearest)
    {
      return;
    }

    // The old target is unfocused before the new one is focused.
    if (aimingInteractable)
    {
      aimingInteractable.OnUnfocus();
    }

    if (nearest)
    {
      nearest.OnFocus(player);
    }

    aimingInteractable = nearest;
  }

  /// <summary>
  /// Get the most nearest interactable
  /// </summary>
  /// <returns>An interactable</returns>
  private Interactable GetNearestInteractable()
  {
    if (interactables.Count == 0)
    {
      return null;
    }

    // Distances are measured from player, not from this collider. The radius is only the starting
    // bound.
    float nearestDistance = interactorCollider.radius;
    // The first entry is the fallback, so a non-empty list always returns something, even if
    // everything is beyond the radius.
    Interactable nearestInteractable = interactables[0];
    for (int i = 0; i < interactables.Count; i++)
    {
      Interactable interactable = interactables[i];

      // Remove null interactables
      if (interactable == null)
      {
        // Destroyed interactables compare equal to null. They are removed in place, and i-- keeps
        // the next element from being skipped.
        interactables.RemoveAt(i);
        i--;
        continue;
      }

      float distance = Vector2.Distance(player.transform.position, interactable.transform.position);

      if (distance < nearestDistance)
      {
        nearestDistance = distance;
        nearestInteractable = interactable;
      }
    }

    return nearestInteractable;
  }

  private void OnTriggerEnter2D(Collider2D collider)
  {
    Interactable interactable = collider.GetComponent<Interactable>();

    if (!interactable)
    {
      return;
    }

    // Entering twice adds a duplicate, and one exit removes only one of them.
    interactables.Add(interactable);
  }

  private void OnTriggerExit2D(Collider2D collider)
  {
    Interactable interactable = collider.GetComponent<Interactable>();

    if (!interactable)
    {
      return;
    }

    interactables.Remove(interactable);
  }

  private void OnEnable()
  {
    inputActions.Enable();
  }

  private void OnDisable()
  {
    inputActions.Disable();
  }
}
