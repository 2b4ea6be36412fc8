/*
 * Holds an NPC dialog system reference and a delay value for cutscenes.
 */
using UnityEngine;
using Yarn.Unity;

public class CutsceneNPCDialogController : MonoBehaviour
{
    public NPCDialogSystem dialogSystem;

    public float delay;

    private void Start()
    {
    }
}
