/*
 * Asset for one stage of an NPC's dialog: the Yarn script, its start node, and per-item dialogs.
 * nextState chains to the following stage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DialogState", menuName = "Dialog/DialogState")]
public class DialogState : ScriptableObject
{
    public TextAsset yarnScript;

    public string startNode = DialogUtils.YARN_START_NODE;

    /// <summary>
    /// Being on an asset, this flag is shared by every object that references the same DialogState.
    /// </summary>
    [HideInInspector]
    public bool completed;

    public bool goToNextAfterFirstTalk = false;

    [Header("Item Dialog")]
    public NPCItemDialog[] itemDialogs;

    [Help("The next dialog state after this npc receives the right item", MessageType.Info)]
    public DialogState nextState;

    /// <summary>
    /// Linear search by item title that returns the first match, or null when none matches or the
    /// array is empty.
    /// </summary>
    public NPCItemDialog? GetItemDialogFor(Item item)
    {
        foreach (var itemDialog in itemDialogs)
        {
            if (itemDialog.item == item.title)
            {
                return itemDialog;
            }
        }
        return null;
    }

    [System.Serializable]
    public struct NPCItemDialog
    {
        public string item;

        [Header("Item Received")]
        public TextAsset dialogItemReceived;
        [InspectorName("Start Node")]
        public string startNodeDialogItemReceived;

        public bool switchToNextState;

        public bool removeItem;
    }
}
