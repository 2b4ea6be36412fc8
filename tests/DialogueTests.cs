/*
 * Talks to the example Room's NPC from (4.8, 3) and follows its Yarn script through DialogSystem:
 * a rich-text line, a name change, two options and the end. A second test gives it a start node
 * that does not exist.
 */
using UnityEngine;
using Xunit;

/// <summary>Talking to an NPC runs its Yarn script through the dialogue UI.</summary>
public class DialogueTests : GameTest
{
    [Fact]
    public void TalkingRunsTheScriptWithTagsCommandsVariablesAndOptions()
    {
        EnterRoom("Room", 2, new Vector2(4.8f, 3));
        var system = Find<DialogSystem>();
        int completed = 0;
        system.DialogCompleted += () => completed++;

        Hold("e");
        Assert.Equal(GameState.State.Dialog, GameState.Instance.currentState);
        EngineHost.RunSeconds(1);
        Assert.Equal("Hello there, <b>traveller</b>.\n", system.dialogText.text);
        Hold("enter");
        // After the first line, both the NPC and the dialogue name read Old Man.
        Assert.Equal("Old Man", Find<NPCDialog>().npcName);
        Assert.Equal("Old Man", system.dialogName.text);
        EngineHost.RunSeconds(1);
        Assert.EndsWith("Now you know my name.\n", system.dialogText.text);
        Hold("enter");
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(2, system.dialogOptionTransform.childCount);

        Hold("down");
        EngineHost.RunSeconds(0.3f);
        Hold("enter");
        EngineHost.RunSeconds(0.5f);
        // Choosing the second option echoes it in bold before its reply.
        Assert.EndsWith("<b>> Say goodbye</b>\n\nFarewell.\n", system.dialogText.text);
        Hold("enter");
        EngineHost.Frame();
        // Ending fires DialogCompleted once, restores Playing and hides the canvas.
        Assert.Equal(1, completed);
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);
        Assert.False(system.dialogCanvas.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void UnknownStartNodeLogsAnErrorAndLeavesTheGamePlayable()
    {
        EnterRoom("Room", 2, new Vector2(4.8f, 3));
        Find<NPCDialog>().dialogState.startNode = "Nowhere";
        Hold("e");
        // The bad node is only logged; the state stays Playing and the player can still walk left.
        Assert.Contains(errors, e => e.Contains("Nowhere"));
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);
        Hold("a", 10);
        Assert.Equal(3.8f, Player.transform.position.x, 3);
    }
}
