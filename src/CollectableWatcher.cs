using UnityEngine;

public class CollectableWatcher : MonoBehaviour {

    private Collectable collectable;
    private Item item;
    private bool alreadyRemoved;
    private bool initialized;

    /// <summary>
    /// Without an area state nothing is registered or removed.
    /// </summary>
    void Start() {

        if(GeneralAreaState.CurrentAreaState == null) {
            Debug.LogError("AreaState does not exist!");
            return;
        }

        Initialize();
    }

    public void Initialize() {
        // Repeat calls do nothing once done. A null item returns before the flag is set.
        if(initialized)
            return;
        collectable = GetComponent<Collectable>();

        item = collectable.item;

        if (item == null) {
            return;
        }
        //Check if collectable is not already in areStates
        if (!GeneralAreaState.CurrentAreaState.collectables.ContainsKey(item.GetInstanceID())) {
            
            //Add it the to state if its not in it
            GeneralAreaState.CurrentAreaState.collectables.Add(item.GetInstanceID(),  new CollectableState() {
                Item = item,
                Position = transform.position,
                Rotation = transform.rotation,
                SceneID = gameObject.scene.buildIndex,
                State = CollectableStateType.Unchanged
            });
        } else {
            //if it was already in the state we have it in already, so check if it needs to be deleted
            CollectableState state = GeneralAreaState.GetItemState(item);

            //if it shouldnt be in the scene remove it
            if(state.State != CollectableStateType.Dropped && state.State != CollectableStateType.Unchanged) {
                // Any state other than Dropped or Unchanged removes the object from the scene.
                Remove();
            }
            //check if dropped items are still in the same scene and similar position
            if (state.State == CollectableStateType.Dropped) {

                // A dropped item stays only in its recorded scene, at its recorded position.
                // Unity's Vector3 != compares approximately.
                if(state.SceneID != gameObject.scene.buildIndex) {
                    Remove();
                }

                if(state.Position != transform.position) {
                    Remove();
                }
            }

        }
        initialized = true;
    }
    private void Remove() {
        alreadyRemoved = true;
        // Destroy takes effect at the end of the frame, so the rest of Initialize still runs.
        Destroy(gameObject);
    }
}
