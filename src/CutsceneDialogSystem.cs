/*
 * Holds the Yarn runner and dialog UI that cutscene controllers find with FindObjectOfType.
 */
using Yarn.Unity;
using UnityEngine;

public class CutsceneDialogSystem : MonoBehaviour
{
    public DialogueRunner dialogueRunner;

    public DialogSystem dialogSystem;
}
