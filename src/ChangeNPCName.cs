using UnityEngine;
using Yarn.Unity;

public class ChangeNPCName : MonoBehaviour
{
    
    /// <summary>
    /// Yarn usage is changeName Some_Name; underscores stand in for spaces in the single argument.
    /// </summary>
    [YarnCommand("changeName")]
    void ChangeName(string[] arguments)
    {
        var npcDialog = GetComponent<NPCDialog>();
        // Get the argument and trim it
        string newName = arguments[0].Trim();

        // Replace the '_' character with a space
        npcDialog.npcName = newName.Replace('_', ' ');

        NPCDialogSystem npcDialogSys = FindObjectOfType<NPCDialogSystem>();
        // Updates the visible name right away, not only the next time a dialog starts.
        npcDialogSys.dialogAvatarName.text = npcDialog.npcName;
    }

}
