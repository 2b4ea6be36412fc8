using UnityEngine;

using Yarn.Unity;

public class DialogTester : MonoBehaviour
{
    public TextAsset yarnScript;
    public string startNode = "Start";

    private void Awake()
    {
        // Without a runner in the scene or an assigned script, nothing is added or started.
        var runner = FindObjectOfType<DialogueRunner>();

        //make sure we have the runner & that the script is assigned
        if(runner != null && yarnScript != null)
        {
            //add the script
            runner.AddScript(yarnScript);

            //if start node is empty, don't pass a node in
            if (startNode == string.Empty)
            {
                // An empty node name lets the runner pick its own default start node.
                runner.StartDialogue();
            }
            else //if not start the specificed node
            {
                runner.StartDialogue(startNode);
            }
        }
    }
}
