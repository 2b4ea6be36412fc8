using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Yarn.Unity;

/// <summary>
/// Holds at most one item at a time.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Collector : MonoBehaviour
{
  /// <summary>
  /// The position references for the playerTransform, used to instantiate the after drop
  /// </summary>
  public Transform playerTransform;

  /// <summary>
  /// The item container prefab
  /// </summary>
  public GameObject itemContainer;

  /// <summary>
  /// The follower object position when drop the item
  /// </summary>
  public Transform dropPosition;

  /// <summary>
  /// The inventory image
  /// </summary>
  public Image inventoryImage;

  /// <summary>
  /// The current item which the player is carring.
  /// </summary>
  [Header("Info")]
  public Item carringItem;

  private InputMaster inputActions;

  [Header("Audio")]
  public AudioClip dropSound;

  private AudioSource audioSource;

  [Header("Key Items")]
  public Item[] keyItems;

  private void Start()
  {
    audioSource = GetComponent<AudioSource>();
  }

  private void Awake()
  {
    inputActions = new InputMaster();

    inputActions.Player.Drop.performed += (ctx) => Drop();
  }

  private void OnEnable()
  {
    inputActions.Enable();
  }

  private void OnDisable()
  {
    inputActions.Disable();
  }

  /// <summary>
  /// Collect a specific item
  /// </summary>
  /// <param name="item">Item</param>
  public bool PickUp(Item item)
  {
    if (carringItem)
    {
      // Returns false without changing state, so callers can keep the item in the world.
      Monologue.Instance.ShowHint("I'm already carrying an item... I have to drop [" + InputMapping.Instance.GetDropKey() + "] this one first.");
      Debug.Log("Already carring an item");
      return false;
    }

    carringItem = item;
    GeneralAreaState.SetCarryingItem(item);
    UpdateUI();
    audioSource.PlayOneShot(carringItem.pickupSound);
    Debug.Log("Picked up item " + carringItem.title);
    return true;
  }

  /// <summary>
  /// Hands the item to the caller. Unlike Drop, the area state is not updated.
  /// </summary>
  public Item Give()
  {
    if (!carringItem)
    {
      Debug.Log("Nothing to give");
      return null;
    }

    audioSource.PlayOneShot(carringItem.pickupSound);
    var bufferItem = carringItem;
    carringItem = null;
    UpdateUI();

    Debug.Log("Give item " + (bufferItem.title));
    return bufferItem;
  }

  /// <summary>
  /// Drop the current item
  /// </summary>
  public void Drop(bool force = false)
  {
    if (!carringItem)
    {
      Debug.Log("Nothing to drop");
      return;
    }

    // Outside Playing state, player input is ignored, but dialogue commands pass force.
    if (Singleton<GameState>.Instance.currentState != GameState.State.Playing && !force)
      return;

    // The state is recorded before spawning so the item reappears here after leaving and
    // returning.
    GeneralAreaState.PrepareItemForDrop(carringItem, this.dropPosition.position, this.dropPosition.rotation);

    var itemObject = GameObject.Instantiate(itemContainer, dropPosition.position, dropPosition.rotation);
    itemObject.GetComponent<Collectable>().item = carringItem;
    itemObject.GetComponent<SpriteRenderer>().sprite = carringItem.spriteGround;

    audioSource.PlayOneShot(carringItem.pickupSound);

    Debug.Log("Drop item " + carringItem.title);

    carringItem = null;

    UpdateUI();
  }

  public void UpdateUI()
  {
    if (!inventoryImage)
    {
      return;
    }

    // Unity's implicit bool conversion hides the image when nothing is carried.
    inventoryImage.enabled = carringItem;

    if (!carringItem)
    {
      return;
    }

    inventoryImage.sprite = carringItem.spriteUI;
  }

  // Commands

  [YarnCommand("dropItem")]
  public void DropViaDialog(string[] args)
  {
    // Forced so it works while dialogue is running.
    Drop(true);
  }

  [YarnCommand("giveKeyItem")]
  public void PickUpViaDialog(string args)
  {
    // Throws FormatException on non-numeric input. The value indexes keyItems, so it must be
    // within its bounds.
    int argument = int.Parse(args.Trim());

    // Dropping first lets PickUp accept the key item even when the player is holding something.
    Drop(true);
    PickUp(keyItems[argument]);
  }

  public KeyCode dropKey = KeyCode.Q;
}
