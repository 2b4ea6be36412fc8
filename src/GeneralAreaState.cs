using CsvHelper.Configuration;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using Yarn;
using Yarn.Unity;

/// <summary>
/// Base for per-area state. One instance of each concrete type survives scene loads, and the most
/// recent one to wake is the one the static helpers use.
/// </summary>
public abstract class GeneralAreaState : MonoBehaviour
{
  /// <summary>
  /// The prefab to create a item dropped
  /// </summary>
  public GameObject itemContainer;

  /// <summary>
  /// Singleton like state manager
  /// </summary>
  private static GeneralAreaState currentAreaState;

  /// <summary>
  /// Reference for the collector
  /// </summary>
  private static Collector collector;

  public static GeneralAreaState CurrentAreaState => currentAreaState;

  /// <summary>
  /// Keyed by the runtime type's short name, then by persistent ID. A state must be read back with
  /// the exact type it was stored as.
  /// </summary>
  public Dictionary<string, Dictionary<int, object>> states = new Dictionary<string, Dictionary<int, object>>();

  /// <summary>
  /// Holds the state of the collectables
  /// </summary>
  public Dictionary<int, CollectableState> collectables = new Dictionary<int, CollectableState>();

  /// <summary>
  /// (CHEAT) holds the current scene in runtime.
  /// </summary>
  private static Scene? currentScene;

  /// <summary>
  /// Get the state of the area for a especific class
  /// </summary>
  public T GetStateFor<T>(int id)
  {
    // Returns default(T) when nothing is stored, so class states come back null and callers treat
    // that as "first visit".
    var typeName = typeof(T).Name;
    if (states.ContainsKey(typeName))
    {
      var objectState = states[typeName];
      if (objectState.ContainsKey(id))
        return (T)objectState[id];
    }

    return default(T);
  }

  /// <summary>
  /// Set a state for a class
  /// </summary>
  public void SetState(int id, object state)
  {
    // The key comes from the object's runtime type, not a generic parameter. Storing a subclass
    // files it under the subclass's name.
    var typeName = state.GetType().Name;
    if (!states.ContainsKey(typeName))
    {
      states.Add(typeName, new Dictionary<int, object>());
    }

    // Replaces an existing entry, so the last write for an ID wins.
    if (!states[typeName].ContainsKey(id))
    {
      states[typeName].Add(id, state);
    }
    else
    {
      states[typeName][id] = state;
    }
  }

  /// <summary>
  /// Prepare a items that will drop in the currentScene
  /// </summary>
  public static void PrepareItemForDrop(Item item, Vector3 position, Quaternion rotation)
  {
    // Only items already registered in collectables are tracked. Dropping any other item changes
    // no stored state.
    if (currentAreaState.collectables.ContainsKey(item.GetInstanceID()))
    {
      CollectableState collectableState = currentAreaState.collectables[item.GetInstanceID()];
      collectableState.State = CollectableStateType.Dropped;
      // currentScene is set only on an active-scene change, so this needs one to have happened
      // since Awake.
      collectableState.SceneID = currentScene.Value.buildIndex;
      collectableState.Position = position;
      collectableState.Rotation = rotation;
    }
  }

  /// <summary>
  /// Set a item as carrying
  /// </summary>
  public static void SetCarryingItem(Item item)
  {
    // Unregistered items are ignored, as in PrepareItemForDrop.
    if (currentAreaState.collectables.ContainsKey(item.GetInstanceID()))
    {
      currentAreaState.collectables[item.GetInstanceID()].State = CollectableStateType.Carrying;
    }
  }

  public static CollectableState GetItemState(Item item)
  {
    if (currentAreaState.collectables.ContainsKey(item.GetInstanceID()))
    {
      return currentAreaState.collectables[item.GetInstanceID()];
    }

    // Null means the item has no area state, not that it was dropped.
    return null;
  }

  /// <summary>
  /// Use awake to initialize the state
  /// </summary>
  void Awake()
  {
    // A duplicate of a concrete type that already has a survivor is destroyed, and that survivor is
    // current again. A different area type takes over currentAreaState, and the older object stays
    // alive.
    GeneralAreaState survivor = System.Array.Find(FindObjectsOfType<GeneralAreaState>(), state => state != this && state.GetType() == this.GetType());
    if (survivor != null)
    {
      currentAreaState = survivor;
      Destroy(gameObject);
    }
    else
    {
      DontDestroyOnLoad(this.gameObject);

      currentAreaState = this;

      // Subscribed only by the surviving instance, so items are repopulated once per scene change.
      SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

      collector = FindObjectOfType<Collector>();

      InitializeState();
    }
  }

  private void SceneManager_activeSceneChanged(Scene prevScene, Scene newScene)
  {
    currentScene = newScene;
    PopulateItemsInScene();
  }

  /// <summary>
  /// Populate all the items that belong to this scene
  /// </summary>
  private void PopulateItemsInScene()
  {
    foreach (var collectableState in collectables)
    {
      // Only Dropped items whose scene matches are recreated. Carried items stay with the
      // collector.
      if (collectableState.Value.SceneID == currentScene.Value.buildIndex && collectableState.Value.State == CollectableStateType.Dropped)
      {
        var collectableInstance = Instantiate(itemContainer, collectableState.Value.Position, collectableState.Value.Rotation);
        collectableInstance.GetComponent<Collectable>().item = collectableState.Value.Item;
        collectableInstance.GetComponent<SpriteRenderer>().sprite = collectableState.Value.Item.spriteGround;
        collectableInstance.GetComponent<CollectableWatcher>().Initialize();
      }
    }
  }

  /// <summary>
  /// The dialogue arguments are not used. The lighting change is passed 3.
  /// </summary>
  [YarnCommand("heal")]
  public void SetAreaStateHealed(string[] args)
  {
    isHealed = true;
    PostProcessLighting.Instance.ChangeSettings(healedLighting, 3);
  }

  protected abstract void InitializeState();

  [Header("Healed state")]
  public bool isHealed;

  public AmbienceSettings healedLighting;
}
