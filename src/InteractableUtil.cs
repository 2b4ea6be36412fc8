/*
 * Registers a component as the acting component of its object's Interactable, adding an
 * Interactable if none exists; a component not implementing IAction only logs an error.
 */
using UnityEngine;

public class InteractableUtil {
    public static void AssignToInteractable(Component interactableComponent) {
        if (typeof(IAction).IsAssignableFrom(interactableComponent.GetType())) {
            Interactable interactable = interactableComponent.GetComponent<Interactable>();
            if (interactable == null) {
                interactable = interactableComponent.gameObject.AddComponent<Interactable>();
            }
            interactable.actingComponent = interactableComponent;
        } else {
            Debug.LogError("The component '" + interactableComponent.GetType().Name + "' does not implement the interface IInteractable");
        }
    }
}
