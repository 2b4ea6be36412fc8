/*
 * A chair holds an item the player can take once, and taking it breaks the chair for good. The
 * broken flag lives in the joints area state, so on reload Start restores the broken sprite
 * instead of registering the chair as its Interactable's acting component. Taking the item also
 * records it as carried in the area's collectables before the Collector picks it up.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Chair : MonoBehaviour, IAction, IDynamicInteraction
{
    public Item item;
    public SlotType slotType;
    public string slotName = "A slot";
    public string brokenChairText = "I already have what I need.";
    public Sprite brokenChairSprite;
    public SceneInfo scene;

    void Start() 
    {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).chairBroken) {
            BreakChair();
        } else {
            InteractableUtil.AssignToInteractable(this); 
        }
    }

    public bool Execute(GameObject interactor)
    {

        // Needs both a remaining item and empty hands; a broken chair returns false here without a
        // hint.
        if(item && !interactor.GetComponent<Collector>().carringItem) {
           return RemoveItemToSlot(interactor);
			
        } else if (item && interactor.GetComponent<Collector>().carringItem) {
            Singleton<Monologue>.Instance.ShowHint("I need to have my hands free.");
            return false;
        }
        return false;
    }

    private bool RemoveItemToSlot(GameObject interactor) {
        if (item == null) {
            Singleton<Monologue>.Instance.ShowHint(brokenChairText);
            return false;
        }

        
        // The entry is keyed by the item asset's instance ID and stores the chair's position and
        // scene build index, marked as Carrying.
        GeneralAreaState.CurrentAreaState.collectables.Add(
            item.GetInstanceID(),
            new CollectableState{
                Item = item,
                Position = this.GetComponent<Transform>().position,
                Rotation = Quaternion.identity, 
                SceneID = scene.buildIndex,
                State = CollectableStateType.Carrying
            }); 

        interactor.GetComponent<Collector>().PickUp(item);

        BreakChair();

        // Chair Breaking Sound has to be played after the Pickup Sound, because the Pickup Sound starts relatively late and would stop the Breaking Sound before this.
        this.GetComponent<AudioSource>().Play();

        return true;
    }

    private void BreakChair() {
        this.gameObject.GetComponent<SpriteRenderer>().sprite = this.brokenChairSprite;
        (GeneralAreaState.CurrentAreaState as JointsAreaState).chairBroken = true;
        item = null;
        slotName = "Broken Chair";
    }

    public string GetDialogSuffix(GameObject interactor) {
        if (item) {
            return "Take " + item.title;
        }
        // A broken chair reads "Broken Chair" either way: here for a carrying interactor, and
        // otherwise through the slotName that BreakChair sets.
        if (interactor && interactor.GetComponent<Collector>().carringItem) {
            return "Broken Chair";
        }

        return slotName;
    }
}
