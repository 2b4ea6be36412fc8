/*
 * Turns a scene object into a pickup for its assigned item. Editor validation registers it with
 * the Interactable, makes its collider a trigger and shows the item's ground sprite. Interaction
 * hands the item to the interactor's Collector and removes the object only when that pickup
 * succeeds.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(CollectableWatcher))]
public class Collectable : MonoBehaviour, IAction, IDynamicInteraction
{
    private const bool IS_TRIGGER = true;

    public Item item;

    private BoxCollider2D boxCollider2D;
    private SpriteRenderer spriteRenderer;

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);

        if (!boxCollider2D)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
        }

        if (!spriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // A trigger collider reports overlaps without physically blocking other colliders.
        boxCollider2D.isTrigger = IS_TRIGGER;

        if (item && item.spriteGround)
        {
            spriteRenderer.sprite = item.spriteGround;
        }
    }

    public string GetDialogSuffix(GameObject interactor)
    {
        return item.title;
    }

    /// <summary>
    /// If PickUp returns false, the object stays in the scene and Execute reports false.
    /// </summary>
    public bool Execute(GameObject interactor)
    {
        if (interactor.GetComponent<Collector>().PickUp(item))
        {
            Destroy(gameObject);
            return true;
        }

        return false;
    }
}
