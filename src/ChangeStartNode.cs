/*
 * The Yarn command changeStartNode sets which node this NPC's DialogState starts from next time.
 */
using UnityEngine;
using Yarn.Unity;

public class ChangeStartNode : MonoBehaviour
{
    public string newStartNode;
 
    [YarnCommand("changeStartNode")]
    public void changeStartNode(string argument)
    {
        gameObject.GetComponent<NPCDialog>().dialogState.startNode = argument;
    }
}
