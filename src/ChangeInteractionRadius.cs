using UnityEngine;

/// <summary>
/// Used to change the interaction radius when an interactor enters in a trigger
/// </summary>
public class ChangeInteractionRadius : MonoBehaviour
{
  public float radius = 1f;

  /// <summary>
  /// Only one interactor is tracked at a time. A later interactor's entry overwrites the stored one.
  /// </summary>
  private Collider2D triggerCollider;
  private Interactor interactor;
  private float storedRadius;

  private void OnTriggerEnter2D(Collider2D collision)
  {
    Interactor entering = collision.GetComponent<Interactor>();
    if (entering == null)
      return;

    triggerCollider = collision;
    interactor = entering;

    // The original radius is saved so exit can put it back.
    storedRadius = interactor.interactorCollider.radius;
    interactor.interactorCollider.radius = radius;
  }

  private void OnTriggerExit2D(Collider2D collision)
  {
    // Restores only when the same collider that entered leaves.
    if (collision == triggerCollider && interactor != null)
    {
      interactor.interactorCollider.radius = storedRadius;
      triggerCollider = null;
      interactor = null;
    }
  }
}
