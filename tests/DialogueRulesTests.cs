/*
 * Tests the rules NPCDialog and DialogSystem apply around a talk. These cover handing over the
 * carried item, moving to the next DialogState, keeping a name change across reloads, start-node
 * changes, unassigned variables, typing skips and key repeat, kept or cleared text, and wrapping
 * options. State builds a DialogState, and Hut builds a room whose one NPC, Smith, uses it.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Item hand-ins, next states, kept NPC state, start nodes, typing, log, options, variables.</summary>
public class DialogueRulesTests : GameTest
{
    /// <summary>
    /// When itemNode is set, carrying "Key" runs that node of the same script, then switches to
    /// next and removes the item.
    /// </summary>
    static DialogState State(string script, DialogState next = null, string itemNode = null)
    {
        var state = ScriptableObject.CreateInstance<DialogState>();
        state.yarnScript = new TextAsset(script);
        state.nextState = next;
        if (itemNode != null)
            state.itemDialogs = new[] { new DialogState.NPCItemDialog { item = "Key", dialogItemReceived = state.yarnScript, startNodeDialogItemReceived = itemNode, switchToNextState = true, removeItem = true } };
        return state;
    }

    int Hut(DialogState state, Action<NPCDialog> more = null) => AddRoom("Hut", () =>
    {
        new GameObject("AreaState").AddComponent<MainAreaState>().itemContainer = GameScenes.ItemContainer;
        var npc = new GameObject("Smith");
        npc.transform.position = new Vector3(1.2f, 0);
        var dialog = npc.AddComponent<NPCDialog>();
        dialog.npcName = "Smith";
        dialog.dialogState = state;
        GameScenes.Prompt(dialog);
        more?.Invoke(dialog);
    });

    static string Text => Find<DialogSystem>().dialogText.text;
    static Collector Collector => Player.GetComponent<Collector>();

    /// <summary>
    /// Waits the given seconds, one by default, then presses Enter once.
    /// </summary>
    static void Read(float seconds = 1)
    {
        EngineHost.RunSeconds(seconds);
        Hold("enter");
    }

    [Fact]
    public void GivenItemRunsItsDialogueIsTakenAtTheEndAndTheNewStateOutlastsAReload()
    {
        var after = State("title: Start\n---\nThanks again.\n===");
        var first = State("title: Start\n---\nBring a key.\n===\ntitle: Key\n---\nA key!\n<<changeName Smith Old_Smith>>\n===", after, "Key");
        int ended = 0;
        int hut = Hut(first, npc => npc.onDialogEnd.AddListener(() => ended++));
        EnterRoom("Hut", hut);
        Collector.PickUp(GameScenes.Key);

        Hold("e");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("A key!\n", Text);
        Assert.Same(GameScenes.Key, Collector.carringItem);
        // While the item dialogue runs the key is still carried; only the closing Enter takes it,
        // fires onDialogEnd once and switches to after.
        Hold("enter");
        Assert.Null(Collector.carringItem);
        Assert.Equal(1, ended);
        Assert.Same(after, Find<NPCDialog>().dialogState);

        // Leaving for Room and coming back reloads Hut; changeName's Old_Smith shows as "Old
        // Smith" in both the name and the prompt.
        Go("Room", 2);
        Go("Hut", hut);
        Assert.Equal("Old Smith", Find<NPCDialog>().npcName);
        Assert.Equal("[E] Old Smith", Find<NPCDialog>().GetComponent<Interactable>().textMesh.text);
        Hold("e");
        EngineHost.RunSeconds(1);
        Assert.Equal("Thanks again.\n", Text);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnItemNoLongerCarriedAtTheEndIsNotTakenThenNorInALaterTalk()
    {
        var later = State("title: Start\n---\nHello.\n===");
        EnterRoom("Hut", Hut(State("title: Start\n---\nHm.\n===\ntitle: Key\n---\nKeep it.\n<<dropItem Player>>\n===", later, "Key")));
        Collector.PickUp(GameScenes.Key);
        Hold("e");
        // dropItem drops the key during the talk, so nothing is taken at the end, though the state
        // still moves on to later.
        Read();
        Assert.Null(Collector.carringItem);
        Assert.Same(later, Find<NPCDialog>().dialogState);

        // This press picks the dropped key up again; later has no item dialogues, so the next talk
        // runs Start and the key stays carried.
        Hold("e");
        Assert.Same(GameScenes.Key, Collector.carringItem);
        Hold("e");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("Hello.\n", Text);
        Hold("enter");
        Assert.Same(GameScenes.Key, Collector.carringItem);
    }

    [Fact]
    public void FirstTalkMovesOnAfterOnDialogEndAndChangeStartNodeSetsTheNextStart()
    {
        var second = State("title: Start\n---\nAgain?\n<<changeStartNode Smith Later>>\n===\ntitle: Later\n---\n<<if $mood == -1>>\nNo mood yet.\n<<endif>>\n===");
        var first = State("title: Start\n---\nHi.\n===", second);
        first.goToNextAfterFirstTalk = true;
        DialogState seen = null;
        EnterRoom("Hut", Hut(first, npc =>
        {
            npc.gameObject.AddComponent<ChangeStartNode>();
            npc.onDialogEnd.AddListener(() => seen = npc.dialogState);
        }));

        Hold("e");
        Read();
        // onDialogEnd listeners still see the first state; the switch to second comes after them.
        Assert.Same(first, seen);
        Assert.Same(second, Find<NPCDialog>().dialogState);
        Hold("e");
        Read();
        // changeStartNode writes to the DialogState itself, so the third talk opens at Later.
        Assert.Equal("Later", second.startNode);
        Hold("e");
        EngineHost.RunSeconds(1);
        // The unassigned $mood logs an error yet compares equal to -1, so the line still shows.
        Assert.Equal("No mood yet.\n", Text);
        Assert.Equal(new[] { "[Dialog] Number with a name of '$mood' was never assigned!" }, errors);
    }

    [Fact]
    public void ActionKeySkipsTypingOnlyWhenAllowedEachPressActsOnceTagsCloseLogIsKeptOrClearedAndOptionsWrap()
    {
        EnterRoom("Hut", Hut(State("title: Start\n---\nWait for it.\nSkip [color=red]this long[/color] line.\n[[Left|Left]]\n[[Right|Right]]\n[[Back|Left]]\n===\ntitle: Right\n---\nRight.\nBye.\n===")));
        var system = Find<DialogSystem>();
        Hold("e");
        EngineHost.RunSeconds(0.2f);
        Hold("enter");
        // Without allowSkip, Enter during typing does not finish the line, and it is shown only
        // part-typed.
        Assert.Equal("Wait fo", Text);
        Read();
        system.allowSkip = true;
        EngineHost.RunSeconds(0.2f);
        // A ten-frame hold acts as one press: it finishes the second line, with [color] tags
        // turned into rich-text tags, but does not advance.
        Hold("enter", 10);
        const string skipped = "Wait for it.\nSkip <color=red>this long</color> line.\n";
        Assert.Equal(skipped, Text);
        EngineHost.RunSeconds(0.5f);
        // No options appear until Enter is pressed after the last line.
        Assert.Equal(0, system.dialogOptionTransform.childCount);
        Hold("enter");

        EngineHost.RunSeconds(0.5f);
        var options = system.dialogOptionTransform.GetComponentsInChildren<DialogOption>();
        // Selection starts at 0; up wraps to the last option and down wraps back to the first.
        foreach (var (key, selected) in new[] { ("upArrow", 2), ("downArrow", 0), ("downArrow", 1) })
        {
            Hold(key);
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(selected, Array.FindIndex(options, option => option.selected));
        }
        Assert.Equal(">", options[1].selectionIndicator.text);
        system.allowSkip = false;
        Hold("enter", 30);
        // The chosen option is echoed in bold ahead of the Right node's text, appended to the kept
        // log.
        Assert.Equal(skipped + "\n<b>> Right</b>\n\nRight.\n", Text);
        system.keepText = false;
        Hold("enter", 30);
        // With keepText off, the next line replaces the log.
        Assert.Equal("Bye.\n", Text);
    }
}
