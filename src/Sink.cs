/*
 * A sink the player repairs with a valve and then uses to fill an empty bottle. InsertItemToSlot
 * decides by the carried item and by whether water flows. Inserting the valve calls FixSink, which
 * changes the accepted item type to emptyBottle, and stores fixedSink in the joints area state so
 * Start repairs the sink again on later loads.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Sink : MonoBehaviour, IAction, IDynamicInteraction
{
    public Item item;
    public string slotName = "broken sink";
    public ItemType itemType = ItemType.Valve;
    public string brokenSinkText = "I cannot turn this thing on without a valve.";
    public string waterFlowsText = "I need a bottle.";
    public string bottleFull = "It is already full.";

    public Item filledBottle;

    //Fix Sink
    public Sprite fixedSinkSprite;
    /// <summary>
    /// Set only by FixSink; it decides which branch of InsertItemToSlot applies.
    /// </summary>
    bool waterFlows = false;

    // SFX
    public AudioSource fillBottleSound;


    private void Start()
    {
        if (((JointsAreaState)GeneralAreaState.CurrentAreaState).fixedSink)
        {
            FixSink();
        }

    }
    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    public bool Execute(GameObject interactor)
    {
        // With an item in the slot the interaction takes it; otherwise the carried item is tried.
        if (item)
        {
            return RemoveItemToSlot(interactor);
        }
        else
        {
            return InsertItemToSlot(interactor);
        }
    }

    private bool InsertItemToSlot(GameObject interactor)
    {
        Collector collector = interactor.GetComponent<Collector>();
        // Empty hands get a hint that depends on whether the sink was repaired.
        if (!collector.carringItem && !((JointsAreaState)GeneralAreaState.CurrentAreaState).fixedSink)
        {
            Singleton<Monologue>.Instance.ShowHint(brokenSinkText);
            return false;
        }
        else if (!collector.carringItem && ((JointsAreaState)GeneralAreaState.CurrentAreaState).fixedSink)
        {
            Singleton<Monologue>.Instance.ShowHint(waterFlowsText);
            return false;
        }

        // Before repair itemType is Valve; FixSink switches it to emptyBottle, so later
        // comparisons with itemType concern bottles.
        if (collector.carringItem.itemType != itemType && !waterFlows)
        {
            Singleton<Monologue>.Instance.ShowHint("It's broken. Maybe I can fix it somehow.");
            return false;
        }
        else if (collector.carringItem.itemType == itemType && !waterFlows)
        {
            // The valve is consumed and the repair saved, while the method still returns false.
            collector.Give();
            FixSink();

            ((JointsAreaState)GeneralAreaState.CurrentAreaState).fixedSink = true;
            return false;
        }
        else if (collector.carringItem.itemType == ItemType.emptyBottle && waterFlows)
        {
            // The empty bottle is given up and filledBottle picked up, passing briefly through the
            // item field, which is cleared again.
            collector.Give();

            fillBottleSound.Play();
            item = filledBottle;
            collector.PickUp(item);
            item = null;
            return false;
        }
        else if (collector.carringItem.itemType == ItemType.filledBottle && waterFlows)
        {
            Singleton<Monologue>.Instance.ShowHint("It's already full.");
            return false;
        }
        else if (collector.carringItem.itemType != itemType && waterFlows)
        {
            Singleton<Monologue>.Instance.ShowHint("Nope.");
            return false;
        }
        return true;
    }

    private void FixSink()
    {
        // Sets the same values each time, so it is harmless both on repair and when Start restores
        // a saved repair.
        waterFlows = true;
        itemType = ItemType.emptyBottle;
        slotName = "fixed sink";

        gameObject.GetComponent<SpriteRenderer>().sprite = fixedSinkSprite;
    }

    private bool RemoveItemToSlot(GameObject interactor)
    {
        // Hands the slot's item to the interactor and empties the slot; an empty slot returns
        // false.
        if (!item)
        {
            return false;
        }

        interactor.GetComponent<Collector>().PickUp(item);
        item = null;

        return true;
    }

    public string GetDialogSuffix(GameObject interactor)
    {
        // Hint priority is a held slot item, then the interactor's carried item, then the slot
        // name, which FixSink changes from "broken sink" to "fixed sink".
        if (item)
        {
            return "Take " + item.title;
        }

        if (interactor)
        {
            Item carriedItem = interactor.GetComponent<Collector>().carringItem;

            if (carriedItem)
            {
                return "Use " + carriedItem.title;
            }
        }

        return slotName;
    }
}
