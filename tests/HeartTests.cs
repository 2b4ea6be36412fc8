/*
 * Plays the heart area from start to end across two generated rooms, Distribution and Burner, each
 * with a HeartAreaState. The story runs through Piper's talk, finding Connie, the pipe puzzle with
 * puddles, heater and tank lights, and the diary taken from the bookshelf and handed to Piper,
 * which opens the exit. Build creates both rooms with Talk, Make and Npc. The test moves the
 * player with Interact and TalkTo and checks Stage, sprites, lights and hints after each step,
 * including after room reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = HeartAreaState.State;

/// <summary>The heart's story, from Piper's first talk through the pipes to the end.</summary>
public class HeartTests : GameTest
{
    /// <summary>
    /// Returns a one-line state that moves to next after the first talk when next is given.
    /// </summary>
    internal static DialogState Talk(string line, DialogState next = null)
    {
        var state = Says(line);
        (state.nextState, state.goToNextAfterFirstTalk) = (next, next != null);
        return state;
    }

    /// <summary>
    /// Gives the object an AudioSource and a SpriteRenderer; for IAction components an Interactable
    /// is added first and a prompt wired after.
    /// </summary>
    internal static T Make<T>(string name, float x, float y = 0) where T : Component
    {
        var go = new GameObject(name, typeof(AudioSource), typeof(SpriteRenderer));
        go.transform.position = new Vector3(x, y);
        bool acts = typeof(IAction).IsAssignableFrom(typeof(T));
        if (acts) go.AddComponent<Interactable>();
        var component = go.AddComponent<T>();
        if (acts) GameScenes.Prompt(component);
        return component;
    }

    internal static NPCDialog Npc(string name, float x, DialogState state) { var npc = Make<NPCDialog>(name, x); npc.dialogState = state; return npc; }

    internal static GameObject Named(string name) => GameObject.Find(name);
    internal static T Part<T>(string name) => Named(name).GetComponent<T>();
    /// <summary>
    /// Walks for the given frames, then presses E; TalkTo also holds Enter for 30 frames to get
    /// through a one-line talk.
    /// </summary>
    internal static void Interact(string key, int frames) { Hold(key, frames); Hold("e"); }
    internal static void TalkTo(string key, int frames) { Interact(key, frames); Hold("enter", 30); }
    static S Stage => ((HeartAreaState)GeneralAreaState.CurrentAreaState).AreaState;
    static Sprite Look(string name) => Part<SpriteRenderer>(name).sprite;
    static float Light(string name) => Part<LightSource>(name).strength;

    /// <summary>
    /// Four distinct sprites; the test compares them by identity to read each step of a pipe.
    /// </summary>
    List<Sprite> pipes = new() { new(), new(), new(), new() };
    Item diary = GameScenes.CreateItem("Diary", ItemType.Key);
    int distribution, burner;

    void Build()
    {
        var fixedState = Talk("Fixed.");
        fixedState.nextState = Talk("Together.");
        // Handing Piper the Diary runs this state's own script and moves on to Together.
        fixedState.itemDialogs = new[] { new DialogState.NPCItemDialog { item = "Diary", dialogItemReceived = fixedState.yarnScript, startNodeDialogItemReceived = "", switchToNextState = true } };
        var intro = Talk("Who are you?", Talk("Find Connie."));
        var connieFirst = Talk("Pipes!", Talk("Hurry."));
        distribution = AddRoom("Distribution", () =>
        {
            new GameObject("AreaState").AddComponent<HeartAreaState>();
            var room = new GameObject("Room").AddComponent<DistributionRoom>();
            (room.firstDialogState, room.puzzleFixedDialogState, room.togetherDialogState) = (intro.nextState, fixedState, fixedState.nextState);
            var piper = Npc("Piper", -4, intro);
            piper.onDialogEnd.AddListener(room.OnSpoken);
            room.piper = piper.GetComponent<NPCDialogWatcher>();
            (room.connieDummy, room.trigger) = (new GameObject("ConnieDummy"), new GameObject("DiaryTrigger"));
            room.connieDummy.SetActive(false);
            room.trigger.SetActive(false);
            room.tanks = new() { new GameObject("Tank", typeof(LightSource), typeof(AudioSource)) };
            // Although its initial state is Opened, the test expects this door to stay locked
            // until the story reaches Done.
            room.exit = Make<Door>("ExitDoor", 9);
            (room.exit.initialState, room.exit.doorOpened, room.exit.doorLocked) = (DoorState.Opened, new Sprite(), new Sprite());
            room.successSound = room.gameObject.AddComponent<AudioSource>();
            for (int i = 0; i < 2; i++)
            {
                var pipe = Make<PipeRotator>("Pipe" + i, 2 + 2 * i);
                (pipe.pipes, pipe.room, pipe.puddle) = (pipes, room, Make<Puddle>("Puddle" + i, 2 + 2 * i));
                (pipe.correctDirection, pipe.currentDirection) = i == 0 ? (PipeDirection.Right, PipeDirection.Up) : (PipeDirection.Up, PipeDirection.Right);
            }
            var shelf = Make<Bookshelf>("Bookshelf", -2);
            (shelf.diary, shelf.trigger, shelf.piper) = (diary, room.trigger, piper.GetComponent<Interactable>());
            Make<Exit>("Exit", -6);
        });
        burner = AddRoom("Burner", () =>
        {
            new GameObject("AreaState").AddComponent<HeartAreaState>();
            var room = new GameObject("Room").AddComponent<BurnerRoom>();
            (room.firstTimeSpokenToConnieState, room.puzzleFixedDialogState) = (connieFirst, Talk("Go on."));
            room.connie = Npc("Connie", 2, connieFirst);
            room.connie.onDialogEnd.AddListener(room.OnConnieSpoken);
            room.heaterHint = new GameObject("HeaterHint");
            room.heaters = new() { new GameObject("Heater", typeof(LightSource)) };
        });
    }

    [Fact]
    public void StoryRunsFromPipersTalkThroughPipesAndHeatersToTheEnd()
    {
        Build();
        EnterRoom("Distribution", distribution);
        // Entering plays Piper's first talk; closing it moves the stage to SearchingConnie.
        Assert.Equal("Who are you?\n", Find<DialogSystem>().dialogText.text);
        Hold("enter", 30);
        Assert.Equal(S.SearchingConnie, Stage);
        Assert.Same(Find<Door>().doorLocked, Look("ExitDoor"));
        Interact("d", 20);
        Assert.StartsWith("So here are the broken Pipes.", Hint);
        Interact("a", 40);
        // At this stage the pipes and the bookshelf only give hints.
        Assert.StartsWith("Is this Pipers Diary?", Hint);

        Go("Burner", burner);
        Assert.Equal(0.3f, Light("Heater"));
        TalkTo("d", 20);
        // Talking to Connie moves the stage to PuzzlingPipes while the heater still shows 0.3.
        Assert.Equal(S.PuzzlingPipes, Stage);
        Assert.StartsWith("I guess I should go", Hint);

        Go("Distribution", distribution);
        Interact("d", 20);
        Hold("e");
        Assert.True(Part<Interactable>("Pipe0").Inactive);
        EngineHost.RunSeconds(2);
        // Pipe0 becomes inactive once set, and its puddle fades below alpha 0.05 within two
        // seconds.
        Assert.True(Part<SpriteRenderer>("Puddle0").color.a < 0.05f);
        Interact("d", 20);
        Assert.Same(pipes[2], Look("Pipe1"));

        Go("Distribution", distribution);
        // Pipe1's rotation is kept across the reload.
        Assert.Same(pipes[2], Look("Pipe1"));
        Interact("d", 40);
        Assert.Same(pipes[3], Look("Pipe1"));
        Hold("e");
        // Each press moves Pipe1 one sprite along the list, wrapping from the last to the first;
        // reaching its correct direction solves the puzzle, lights the tank to 0.9 and starts its
        // sound.
        Assert.Same(pipes[0], Look("Pipe1"));
        Assert.Equal(S.PipePuzzleSolved, Stage);
        Assert.StartsWith("I think I should check", Hint);
        Assert.True(Light("Tank") == 0.9f && Part<AudioSource>("Tank").isPlaying);

        Go("Burner", burner);
        Assert.Equal(0.9f, Light("Heater"));
        TalkTo("d", 20);
        Assert.Equal(S.SearchDiary, Stage);
        // Back in Burner the heater is at 0.9, and the second talk with Connie removes her and
        // moves the stage to SearchDiary.
        Assert.False(Named("Connie"));

        Go("Distribution", distribution);
        var piper = Part<Interactable>("Piper");
        // Piper is inactive, and the diary trigger and the Connie dummy are shown until the diary
        // is taken.
        Assert.True(piper.Inactive && Named("DiaryTrigger") && Named("ConnieDummy"));
        Interact("a", 20);
        Assert.Same(diary, Player.GetComponent<Collector>().carringItem);
        Assert.Equal(S.GotDiary, Stage);
        Assert.False(piper.Inactive || Named("DiaryTrigger"));
        Hold("e");
        // With the diary in hand, the bookshelf gives a hint instead of another item, and the Exit
        // answers that the player is not done.
        Assert.Equal("I already have a piece of evidence.", Hint);
        Interact("a", 40);
        Assert.Equal("I'm not done yet.", Hint);
        TalkTo("d", 20);
        Assert.Equal(S.Done, Stage);
        // Giving Piper the diary ends the story and opens the exit door, which stays open after
        // leaving and returning and cannot be closed.
        Assert.Same(Find<Door>().doorOpened, Look("ExitDoor"));
        Go("Burner", burner);
        Go("Distribution", distribution);
        Assert.Same(Find<Door>().doorOpened, Look("ExitDoor"));
        Assert.False(Find<Door>().Close());
        Assert.Empty(errors);
    }
}
