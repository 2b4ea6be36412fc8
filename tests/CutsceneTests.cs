/*
 * Exercises the cutscene path: CutsceneDialogController waits, plays its music, runs a Yarn file
 * through the scene's DialogueRunner and DialogSystem, fades the music and then fades to Room.
 * Intro builds that room and lets each test change one controller setting before the scene is
 * built. Further tests cover a missing runner, CutsceneTester, DialogTester, and components that
 * GameStateBehaviourController switches by game state in a credits scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Yarn.Unity;

/// <summary>Cutscene dialogues, cutscene and dialogue testers, credits, components switched by state.</summary>
public class CutsceneTests : GameTest
{
    int Intro(Action<CutsceneDialogController> set) => AddRoom("Intro", () =>
    {
        var system = new GameObject("Cutscene").AddComponent<CutsceneDialogSystem>();
        system.dialogueRunner = Find<DialogueRunner>();
        system.dialogSystem = Find<DialogSystem>();
        var cutscene = system.gameObject.AddComponent<CutsceneDialogController>();
        cutscene.yarnDialogFile = new TextAsset("title: Start\n---\nLong ago...\nThe end.\n===");
        cutscene.delay = 2;
        cutscene.backgroundMusic = new AudioClip { name = "theme" };
        cutscene.textSpeed = 0.01f;
        // The closing fade goes to Room, build index 2, and places the player at (1, 1) in the
        // Playing state.
        cutscene.transitionInfo = GameScenes.FadeTo("Room", 2, new Vector2(1, 1), GameState.State.Playing);
        set(cutscene);
    });

    static AudioSource Music => Find<CutsceneDialogController>().GetComponent<AudioSource>();
    static GameState.State State => GameState.Instance.currentState;

    [Fact]
    public void CutsceneWaitsPlaysMusicRunsItsDialogueThenFadesTheMusicAndMovesOn()
    {
        int intro = Intro(cutscene => cutscene.keepText = false);
        StartGame();
        SceneTransition.Instance.Ready(GameScenes.FadeTo("Intro", intro, Vector2.zero, GameState.State.Cutscene));
        SceneTransition.Instance.StartTransition(Player);
        // The state is Cutscene 2.4 s after the fade starts, yet the music has not started.
        EngineHost.RunSeconds(2.4f);
        Assert.Equal(GameState.State.Cutscene, State);
        Assert.False(Music.isPlaying);

        EngineHost.RunSeconds(1);
        var music = Music;
        var text = Find<DialogSystem>().dialogText;
        Assert.True(music.isPlaying);
        Assert.Equal("theme", music.clip.name);
        // keepText is false here, so each line replaces the text instead of being added to it.
        Assert.Equal("Long ago...\n", text.text);
        Hold("enter");
        EngineHost.RunSeconds(0.2f);
        Assert.Equal("The end.\n", text.text);
        Hold("enter");
        EngineHost.RunSeconds(0.5f);
        // Half a second after the last line the volume is part-way down; by 1.2 s the source has
        // stopped and its volume is back at 1.
        Assert.InRange(music.volume, 0.1f, 0.6f);
        EngineHost.RunSeconds(0.7f);
        Assert.False(music.isPlaying);
        Assert.Equal(1, music.volume);

        // The transition to Room then completes and places the player at the transitionInfo
        // position.
        EngineHost.RunSeconds(2.2f);
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(1, 1), Player.transform.position);
        Assert.Empty(errors);
    }

    [Fact]
    public void CutsceneWithoutARunnerLogsAnErrorAndNeitherPlaysNorMovesOn()
    {
        // With the runner cleared, the controller logs one error; over four seconds neither the
        // music nor the transition starts.
        EnterRoom("Intro", Intro(cutscene => cutscene.GetComponent<CutsceneDialogSystem>().dialogueRunner = null));
        EngineHost.RunSeconds(4);
        Assert.False(Music.isPlaying);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "[DialogStarter] No DialogueRunner was found!" }, errors);
    }

    [Fact]
    public void CutsceneTesterLoadsStaticAndFadesIntoACutsceneWithoutDialogue()
    {
        int intro = Intro(cutscene => cutscene.noDialog = true);
        int tester = AddRoom("Tester", () => new GameObject("Tester").AddComponent<CutsceneTester>().cutscene = new SceneInfo { name = "Intro", buildIndex = intro });
        // Loading the tester alone also loads Static while Tester stays active; one second later
        // the fade to Intro begins.
        SceneManager.LoadScene(tester);
        EngineHost.RunFrames(3);
        Assert.True(SceneManager.GetSceneByName("Static").isLoaded);
        Assert.Equal("Tester", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.State.Playing, State);
        EngineHost.RunSeconds(1);
        Assert.Equal(GameState.State.SceneTransition, State);

        EngineHost.RunSeconds(2.2f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.State.Cutscene, State);
        EngineHost.RunSeconds(2.2f);
        Assert.True(Music.isPlaying);
        Assert.InRange(Music.volume, 0.1f, 0.9f);
        // With noDialog the music plays while the dialogue canvas stays hidden, and the controller
        // still moves on to Room.
        Assert.False(Find<DialogSystem>().dialogCanvas.activeSelf);
        EngineHost.RunSeconds(3);
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DialogTesterStartsItsScriptThroughTheScenesRunner()
    {
        int test = AddRoom("DialogTest", () =>
        {
            var tester = new GameObject("Tester").AddComponent<DialogTester>();
            tester.yarnScript = new TextAsset("title: Test\n---\nTesting.\n===");
            tester.startNode = "Test";
        });
        StartGame();
        SceneManager.LoadScene(test, LoadSceneMode.Additive);
        EngineHost.RunSeconds(0.5f);
        var system = Find<DialogSystem>();
        Assert.Equal("Testing.\n", system.dialogText.text);
        Assert.Equal(GameState.State.Dialog, State);
        // One press ends the one-line script, hides the canvas and returns the game to Playing.
        Hold("enter");
        Assert.False(system.dialogCanvas.activeSelf);
        Assert.Equal(GameState.State.Playing, State);
    }

    [Fact]
    public void CreditsSwitchListedComponentsOffUntilPlaying()
    {
        int credits = AddRoom("Credits", () =>
        {
            new GameObject("Credits").AddComponent<CreditsController>();
            var roll = new GameObject("Roll");
            // The first controller keeps its default enable states; the second adds Cutscene and
            // manages only the AudioSource.
            roll.AddComponent<GameStateBehaviourController>().behaviours = new List<Component> { roll.AddComponent<SpriteRenderer>(), roll.AddComponent<Animator>(), roll.transform };
            var second = roll.AddComponent<GameStateBehaviourController>();
            second.enableGameStates.Add(GameState.State.Cutscene);
            second.behaviours = new List<Component> { roll.AddComponent<AudioSource>() };
        });
        StartGame();
        SceneManager.LoadScene(credits, LoadSceneMode.Additive);
        // Two frames after loading, the credits put the game in Cutscene, where only the
        // AudioSource is on.
        EngineHost.RunFrames(2);
        var roll = GameObject.Find("Roll");
        bool[] Enabled() => new[] { roll.GetComponent<SpriteRenderer>().enabled, roll.GetComponent<Animator>().enabled, roll.GetComponent<AudioSource>().enabled };
        Assert.Equal(GameState.State.Cutscene, State);
        Assert.Equal(new[] { false, false, true }, Enabled());

        // Menu leaves the same pattern, Dialog turns every listed component off, and Playing turns
        // all of them on.
        foreach (var (state, expected) in new[] { (GameState.State.Menu, new[] { false, false, true }), (GameState.State.Dialog, new[] { false, false, false }), (GameState.State.Playing, new[] { true, true, true }) })
        {
            GameState.Instance.currentState = state;
            EngineHost.Frame();
            Assert.Equal(expected, Enabled());
        }
    }
}
