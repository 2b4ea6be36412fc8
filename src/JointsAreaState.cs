/*
 * Area state for the joints area that holds story flags and a dialogue command placing an item in
 * a scene.
 */
using UnityEngine;
using Yarn.Unity;

public class JointsAreaState : GeneralAreaState
{
  [Header("First Section")] public Item woodyDialogItem;
  public SceneInfo scene;
  public GameObject targetPosition;

  [Header("Second Section")] public bool machinePipeClosed = false;
  public bool fixedSink = false;
  public bool woodyIsFree = false;
  public bool woodyIsHealed = false;
  public bool keyDoorUnlocked = false;
  public bool chairBroken = false;

  protected override void InitializeState()
  {
  }

  [YarnCommand("spawnKey")]
  public void SetKeyInWoodyRoom(string arguments)
  {
    // Registers the item as dropped at the target's position in the given scene, so it is spawned
    // when that scene becomes active; Dictionary.Add throws if the item's ID is already present.
    collectables.Add(woodyDialogItem.GetInstanceID(), new CollectableState()
    {
      Item = woodyDialogItem,
      Position = targetPosition.GetComponent<Transform>().position,
      Rotation = Quaternion.identity,
      SceneID = scene.buildIndex,
      State = CollectableStateType.Dropped
    });

    // The marker object is destroyed after its position has been copied into the record.
    Destroy(targetPosition);
  }
}
