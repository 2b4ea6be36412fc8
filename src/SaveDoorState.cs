/*
 * A door with Opened, Closed and Locked states whose unlocking is saved in the joints area state.
 * Awake sets the initial state, and ApplyProperties syncs the sprite, frame, collider and hint
 * text to it. Start then opens the door if keyDoorUnlocked was saved earlier. Execute routes each
 * interaction by state: an open door closes, a closed one opens, and a locked one tries the
 * carried item as a key and consumes it on success.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class SaveDoorState : MonoBehaviour, IAction, IDynamicInteraction
{

    public Sprite doorOpened;
    public Sprite doorClosed;
    public Sprite doorLocked;
    public SpriteRenderer frame;

    public DoorState initialState = DoorState.Closed;
    public string lockedText = "This door seems to be locked. I need a key.";
    public string lockedInteractionText = "This door is locked";

    public string invalidKeyText = "I will never be able to open the door with such an item. I need a key.";

    /// <summary>
    /// Hint text for the current state, written by ApplyProperties.
    /// </summary>
    private string dialogText = string.Empty;
    private DoorState state;
    private SpriteRenderer spriteRenderer;
    private BoxCollider2D boxCollider2D;

    /// <summary>
    /// Runs after Awake, so a door saved as unlocked opens here regardless of initialState.
    /// </summary>
    void Start()
    {
        //Check if some script already opened the door

        if (((JointsAreaState)GeneralAreaState.CurrentAreaState).keyDoorUnlocked)
        {
            gameObject.GetComponent<SaveDoorState>().Open();
        }
    }

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    private void Awake()
    {
        // Components are fetched only if not already set; ApplyProperties needs both before the
        // first state is shown.
        if (!boxCollider2D)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
        }
        

        if (!spriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        state = initialState;
        ApplyProperties();
    }

    public void Open()
    {
        state = DoorState.Opened;
        ApplyProperties();
    }

    /// <summary>
    /// Called from Execute for a closed door, which it opens before returning true; a locked door
    /// shows lockedText and stays shut.
    /// </summary>
    private bool OpenInternal()
    {

        if (state == DoorState.Locked)
        {
            Singleton<Monologue>.Instance.ShowHint(lockedText);
            return false;
        }

        if (state == DoorState.Locked)
        {
            Singleton<Monologue>.Instance.ShowHint("This door is already open");
            return false;
        }

        Open();

        return true;
    }

    /// <summary>
    /// Only an open door can close; any other state returns false and changes nothing.
    /// </summary>
    public bool Close()
    {
        if (state != DoorState.Opened)
        {
            return false;
        }

        state = DoorState.Closed;
        ApplyProperties();

        return true;
    }

    /// <summary>
    /// A missing item shows lockedText and a non-key shows invalidKeyText, and both return false. A
    /// key leaves the door Closed rather than open and records keyDoorUnlocked.
    /// </summary>
    public bool Unlock(Item key)
    {
        if (!key)
        {
            Singleton<Monologue>.Instance.ShowHint(lockedText);
            return false;
        }

        if (key.itemType != ItemType.Key)
        {
            Debug.Log("TEDFDAFD asdf ");
            Singleton<Monologue>.Instance.ShowHint(invalidKeyText);
            return false;
        }
        Unlock();

        //Save the state of the room, if its unlocked.
        ((JointsAreaState)GeneralAreaState.CurrentAreaState).keyDoorUnlocked = true;

        return true;
    }

    /// <summary>
    /// Moves the door to Closed without a key check or a save.
    /// </summary>
    public void Unlock()
    {
        state = DoorState.Closed;
        ApplyProperties();
    }

    public bool Execute(GameObject interactor)
    {
        switch (state)
        {
            case DoorState.Opened:
                return Close();
            case DoorState.Closed:
                return OpenInternal();
            case DoorState.Locked:
                // The interactor must have a Collector, and its carried item is given up only when
                // it unlocked the door.
                Collector collector = interactor.GetComponent<Collector>();
                if (Unlock(collector.carringItem))
                {
                    collector.Give();
                    return true;
                }
                else
                {
                    return false;
                }

        }

        return true;
    }

    public string GetDialogSuffix(GameObject interactor)
    {
        // A locked door shows lockedInteractionText unless the interactor carries a key, in which
        // case "Unlock door" is returned; other states return the text set by ApplyProperties.
        if (state == DoorState.Locked)
        {
            if (!interactor)
            {
                return lockedInteractionText;
            }

            Collector collector = interactor.GetComponent<Collector>();

            if (!collector || !collector.carringItem || collector.carringItem.itemType != ItemType.Key)
            {
                return lockedInteractionText;
            }
        }

        return dialogText;
    }

    private void ApplyProperties()
    {
        // Open doors get a trigger collider so they don't physically block, while closed and
        // locked doors stay solid; the optional frame is shown only when open.
        switch (state)
        {
            case DoorState.Opened:
                spriteRenderer.sprite = doorOpened;
                if (frame)
                {
                    frame.enabled = true;
                }

                boxCollider2D.isTrigger = true;
                dialogText = "Close door";
                break;
            case DoorState.Closed:
                spriteRenderer.sprite = doorClosed;
                boxCollider2D.isTrigger = false;
                if (frame)
                {
                    frame.enabled = false;
                }

                dialogText = "Open door";
                break;
            case DoorState.Locked:
                spriteRenderer.sprite = doorLocked;
                if (frame)
                {
                    frame.enabled = false;
                }

                boxCollider2D.isTrigger = false;
                dialogText = "Unlock door";
                break;
        }
    }
}
