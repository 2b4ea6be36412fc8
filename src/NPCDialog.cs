/*
 * Starts Yarn dialogs for an NPC on interaction and moves the NPC along its chain of DialogState
 * assets. Execute picks either an item-specific dialog for what the interactor carries or the
 * state's default script. It records any item to take and any next state in fields, and
 * DialogSystem_DialogCompleted applies them when the dialog ends. These pending fields are shared
 * between the two calls, so they hold only the latest interaction's choices.
 */
using System;
using UnityEngine;
using Yarn.Unity;
using UnityEngine.Events;

[RequireComponent(typeof(Interactable))]
[RequireComponent(typeof(NPCDialogWatcher))]
public class NPCDialog : MonoBehaviour, IAction, IDynamicInteraction
{
    public string npcName = "???";
    public DialogState dialogState;
    public UnityEvent onDialogEnd;

    private NPCDialogSystem dialogSystem;
    /// <summary>
    /// Pending changes set by Execute and consumed when the dialog completes.
    /// </summary>
    private Item itemToRemove;
    private Collector collector;
    private DialogState nextState;

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    public string GetDialogSuffix(GameObject interactor)
    {
        return npcName;
    }

    public bool Execute(GameObject interactor)
    {
        // Ignores interactions while a dialog is already running, yet still reports success.
        if (Singleton<GameState>.Instance.currentState == GameState.State.Dialog)
        {
            return true;
        }

        if (dialogSystem == null)
        {
            dialogSystem = FindObjectOfType<NPCDialogSystem>();
        }

        // The handler subscribes on every call, dropping any subscription left by a dialog that never
        // started, and unsubscribes in the completion handler, so each started dialog is paired with
        // one completion.
        dialogSystem.dialogSystem.DialogCompleted -= DialogSystem_DialogCompleted;
        dialogSystem.dialogSystem.DialogCompleted += DialogSystem_DialogCompleted;

        collector = interactor.GetComponent<Collector>();

        // Item dialogs are considered only when the interactor is a collector carrying something
        // and the state defines item dialogs; otherwise the default script runs.
        if (collector != null && dialogState.itemDialogs != null && collector.carringItem != null)
        {
            DialogState.NPCItemDialog? itemDialog = dialogState.GetItemDialogFor(collector.carringItem);
            if (itemDialog != null)
            {
                if (itemDialog.Value.removeItem)
                {
                    itemToRemove = collector.carringItem;
                }

                if (itemDialog.Value.switchToNextState)
                {
                    nextState = dialogState.nextState;
                }

                // The item dialog replaces the default one, so goToNextAfterFirstTalk is not
                // checked on this path.
                RunDialog(itemDialog.Value.dialogItemReceived, itemDialog.Value.startNodeDialogItemReceived);
                return true;
            }
        }

        if (dialogState.goToNextAfterFirstTalk)
        {
            nextState = dialogState.nextState;
        }

        RunDialog(dialogState.yarnScript, dialogState.startNode);
        return true;
    }

    private void DialogSystem_DialogCompleted()
    {
        if (collector != null && itemToRemove != null)
        {
            // The item is taken only if the collector still carries that same item, so a swapped
            // item is kept.
            if (collector.carringItem == itemToRemove)
            {
                collector.Give();
            }
            itemToRemove = null;
        }

        if (onDialogEnd != null)
        {
            onDialogEnd.Invoke();
        }

        // The state advances after the onDialogEnd listeners run, so they still see the old
        // dialogState.
        if (nextState != null) 
        {
            dialogState = nextState;
            nextState = null;
        }

        dialogSystem.dialogSystem.DialogCompleted -= DialogSystem_DialogCompleted;
    }

    private void RunDialog(TextAsset textScript, string textScriptStartNode)
    {
        // No dialog starts when the runner or the script is missing.
        if (dialogSystem.dialogueRunner != null && textScript != null)
        {
            // Clears the shared runner before loading this NPC's script.
            dialogSystem.dialogueRunner.Clear();
            dialogSystem.dialogueRunner.AddScript(textScript);
            dialogSystem.dialogAvatarName.text = npcName;

            // An empty start node uses the runner's default start; any other value is passed on as
            // the node name.
            if (textScriptStartNode == string.Empty)
            {
                dialogSystem.dialogueRunner.StartDialogue();
            }
            else
            {
                dialogSystem.dialogueRunner.StartDialogue(textScriptStartNode);
            }
        }
    }

    /// <summary>
    /// Exposes the state queued by the current interaction, or null.
    /// </summary>
    public DialogState GetNextState()
    {
        return nextState;
    }

    [YarnCommand("changeName")]
    public void ChangeName(string[] arguments)
    {
        // Only the first argument is used, and underscores become spaces, so "Old_Man" shows as
        // "Old Man".
        npcName = arguments[0].Trim();
        npcName = npcName.Replace('_', ' ');
        FindObjectOfType<NPCDialogSystem>().dialogAvatarName.text = npcName;

        // Runs after the rename so the interactable's text can reflect the new npcName that
        // GetDialogSuffix returns.
        GetComponent<Interactable>().ConcatDialog();
    }
}
