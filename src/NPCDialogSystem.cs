/*
 * References the Yarn runner, dialog UI, avatar image and name text for NPC conversations.
 */
using UnityEngine;
using Yarn.Unity;
using UnityEngine.UI;

public class NPCDialogSystem : MonoBehaviour
{
    public DialogueRunner dialogueRunner;

    public DialogSystem dialogSystem;

    public Image dialogAvatar;

    public Text dialogAvatarName;
}
