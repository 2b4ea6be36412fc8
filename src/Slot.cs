/*
 * Interactable socket holding at most one Item. Execute either moves the held item to the
 * interactor's Collector or inserts the Collector's carried item when its slotType matches.
 * GetDialogSuffix gives the matching prompt.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Slot : MonoBehaviour, IAction, IDynamicInteraction
{
    public string slotName = "A slot";

    public Item item;
    public SlotType slotType;

    private const string
        WRONG_SLOTTYPE_MSG = "The item doesn't fit into this slot",
        NO_ITEM_IN_SLOT_MSG = "There is no item in slot";

    /// <summary>
    /// Registers this component with the required Interactable whenever it is validated.
    /// </summary>
    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    /// <summary>
    /// The result tells whether the item moved; the interactor needs a Collector component.
    /// </summary>
    public bool Execute(GameObject interactor)
    {
        if (item)
            return RemoveItemToSlot(interactor);
        return InsertItemToSlot(interactor);
    }

    private bool InsertItemToSlot(GameObject interactor)
    {
        Collector collector = interactor.GetComponent<Collector>();
        if (!collector.carringItem)
        {
            Debug.Log("No item");
            return false;
        }
        // The carried item must declare the same SlotType; otherwise the method logs and the slot
        // stays empty.
        if (collector.carringItem.slotType != slotType)
        {
            Debug.Log(WRONG_SLOTTYPE_MSG);
            return false;
        }
        // The local shadows the field, hence this.item.
        Item item = collector.Give();
        this.item = item;
        return true;
    }

    private bool RemoveItemToSlot(GameObject interactor)
    {
        if(!item)
        {
            Debug.Log(NO_ITEM_IN_SLOT_MSG);
            return false;
        }
        interactor.GetComponent<Collector>().PickUp(item);
        this.item = null;
        return true;
    }

    /// <summary>
    /// A held item gives "Take &lt;title&gt;". Otherwise a carried item gives "Insert
    /// &lt;title&gt;", even when its slot type does not match. A null interactor or empty hands
    /// give slotName.
    /// </summary>
    public string GetDialogSuffix(GameObject interactor)
    {
        if (item)
            return "Take " + item.title;
        if (interactor)
        {
            Item carrying = interactor.GetComponent<Collector>().carringItem;
            if (carrying)
            {
                return "Insert " + carrying.title;
            }
        }
        return slotName;
    }
}
