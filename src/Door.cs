/*
 * A door with three states (opened, closed and locked), driven both by player interaction and by
 * room scripts. Every state change goes through ApplyProperties, which swaps the sprite, toggles
 * the frame and sets the prompt text. It also makes the collider a trigger only when the door is
 * open, so the player can pass. Execute dispatches on the current state: an open door closes, a
 * closed one opens, and a locked one is unlocked only with a carried key item, which the Collector
 * then gives away.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class Door : MonoBehaviour, IAction, IDynamicInteraction
{
    public DoorState initialState = DoorState.Closed;
    public Sprite doorOpened;
    public Sprite doorClosed;
    public Sprite doorLocked;
    public SpriteRenderer frame;
    public string lockedText = "This door seems to be locked. I need a key.";
    public string lockedInteractionText = "This door is locked";
    public string invalidKeyText = "I will never be able to open the door with such an item. I need a key.";

    /// <summary>
    /// Prompt suffix set by ApplyProperties; GetDialogSuffix returns it except when the door is
    /// locked and no key is held.
    /// </summary>
    private string dialogText = string.Empty;

    // Special cases
    [Header("Special Case")]
    public bool canBeClosed = true;

    // Hidden Properties
    [HideInInspector]
    private DoorState state;
    [HideInInspector]
    private SpriteRenderer spriteRenderer;
    [HideInInspector]
    private BoxCollider2D boxCollider2D;
    private Interactable interactable;

    /// <summary>
    /// Awake runs before any Start, so the initial state is applied before room scripts change the
    /// door in their own Start.
    /// </summary>
    void Awake()
    {
        if (!boxCollider2D) {
            boxCollider2D = GetComponent<BoxCollider2D>();
        }

        if (!spriteRenderer) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        state = initialState;
        ApplyProperties();
    }

    void Start()
    {
        interactable = GetComponent<Interactable>();
    }
    
    /// <summary>
    /// This public Open skips the lock check, so room scripts can open even a locked door; it still
    /// plays the open sound.
    /// </summary>
    public void Open()
    {
        // Play door open sound.
        Singleton<SoundManager>.Instance.PlayOneShot("snd_DoorOpen");
        state = DoorState.Opened;
        ApplyProperties();
    }

    /// <summary>
    /// Handles the opening process for the door.
    /// </summary>
    /// <returns>true, if and only if the door has been opened properly.</returns>
    private bool OpenInternal() {
        if (state == DoorState.Locked)
        {
            Singleton<SoundManager>.Instance.PlayOneShot("snd_DoorLocked");
            Singleton<Monologue>.Instance.ShowHint(lockedText);
            return false;
        }
        else if (state == DoorState.Locked)
        {
            Singleton<Monologue>.Instance.ShowHint("This door is already open");
            return false;
        }
        else
        {
            Open();
            return true;
        }
    }

    public bool Close()
    {
        // Refuses when the door is not open or canBeClosed is false; DistributionRoom clears that
        // flag to keep its exit open.
        if (state != DoorState.Opened || !canBeClosed) return false;
        state = DoorState.Closed;
        ApplyProperties();
        return true;
    }

    /// <summary>
    /// A missing item shows lockedText and a non-key item shows invalidKeyText. Any item of type
    /// Key unlocks the door to Closed, with no check of which key it is.
    /// </summary>
    public virtual bool Unlock(Item key)
    {
        if (!key) {
            Singleton<Monologue>.Instance.ShowHint(lockedText);
            return false;
        }
        else if (key.itemType != ItemType.Key)
        {
            Debug.Log("TEDFDAFD asdf ");
            Singleton<Monologue>.Instance.ShowHint(invalidKeyText);
            return false;
        }

        Unlock();
        return true;
    }

    public void Unlock()
    {
        state = DoorState.Closed;
        ApplyProperties();
    }

    public void Lock()
    {
        state = DoorState.Locked;
        ApplyProperties();
    }

    public bool Execute(GameObject interactor)
    {
        switch(state)
        {
            case DoorState.Opened: return Close();
            case DoorState.Closed: return OpenInternal();
            case DoorState.Locked:
                var collector = interactor.GetComponent<Collector>();
                // The carried item is handed over only when the unlock succeeds.
                if (Unlock(collector.carringItem)) {
                    collector.Give();
                    return true;
                } else {
                    Singleton<SoundManager>.Instance.PlayOneShot("snd_DoorLocked");
                    return false;
                }
            default: return true;
        }
    }

    public string GetDialogSuffix(GameObject interactor)
    {
        if(state == DoorState.Locked) {
            if (!interactor) {
                return lockedInteractionText;
            }
            var collector = interactor.GetComponent<Collector>();
            // Without a key in hand the prompt says the door is locked; holding any key falls
            // through to "Unlock door".
            if(!collector || !collector.carringItem || (collector && collector.carringItem && collector.carringItem.itemType != ItemType.Key)) {
                return lockedInteractionText;
            }
        }

        return dialogText;
    }

    void ApplyProperties()
    {
        switch(state)
        {
            case DoorState.Opened:
                spriteRenderer.sprite = doorOpened;
                if (frame) {
                    frame.enabled = true;
                }
                boxCollider2D.isTrigger = true;
                dialogText = "Close door";
                break;
            case DoorState.Closed:
                spriteRenderer.sprite = doorClosed;
                boxCollider2D.isTrigger = false;
                if (frame) {
                    frame.enabled = false;
                }
                dialogText = "Open door";
                break;
            case DoorState.Locked:
                spriteRenderer.sprite = doorLocked;
                if (frame) {
                    frame.enabled = false;
                }
                boxCollider2D.isTrigger = false;
                dialogText = "Unlock door";
                break;
            default:
                break;
        }
    }
}
