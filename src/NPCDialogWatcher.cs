/*
 * Keeps an NPCDialog's dialogue state and name in the current area state across scene loads, keyed
 * by an ID built from the object's name and position. Awake computes the ID. Start restores a
 * saved record or stores a new one, and each change or destruction writes a fresh snapshot.
 */
using UnityEngine;

public class NPCDialogWatcher : MonoBehaviour
{
  private NPCDialog npcDialog;
  private int id;

  void Awake()
  {
    npcDialog = GetComponent<NPCDialog>();
    id = GameObjectUtil.GeneratePersistentID(this.gameObject);
  }

  // Start is called before the first frame update
  private void Start()
  {
    var state = GeneralAreaState.CurrentAreaState.GetStateFor<NPCDialogState>(id);
    // Null means there is no record for this ID yet, since GetStateFor returns the default for a
    // missing entry.
    if (state == null)
    {
      GeneralAreaState.CurrentAreaState.SetState(id, new NPCDialogState(npcDialog));
    }
    else
    {
      npcDialog.dialogState = state.dialogState;
      npcDialog.npcName = state.npcName;
    }
  }

  public void SetDialogState(DialogState dialogState)
  {
    npcDialog.dialogState = dialogState;
    GeneralAreaState.CurrentAreaState.SetState(id, new NPCDialogState(npcDialog));
  }

  private void OnDestroy()
  {
    // Saving on destroy keeps any changes made to npcDialog since the last snapshot when the scene
    // unloads.
    GeneralAreaState.CurrentAreaState.SetState(id, new NPCDialogState(npcDialog));
  }

  public class NPCDialogState
  {
    public DialogState dialogState;
    public string npcName;

    public NPCDialogState(DialogState state, string name)
    {
      dialogState = state;
      npcName = name;
    }

    public NPCDialogState(NPCDialog npcDialog)
    {
      dialogState = npcDialog.dialogState;
      npcName = npcDialog.npcName;
    }
  }
}
