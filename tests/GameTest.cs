using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using InputSystem = UnityEngine.InputSystem.InputSystem;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the example's scenes (MainMenu, Static, Room) in the
/// build; a test adds its own rooms after them.
/// </summary>
public abstract class GameTest
{
    protected readonly List<string> errors = new List<string>();

    protected GameTest()
    {
        EngineHost.Reset();
        typeof(CameraConstraint).GetField("current", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, default(CameraConstraint.ConstraintCoordinates));
        Application.logMessageReceived += (text, stack, type) => { if (type != LogType.Log) errors.Add(text); };
        GameScenes.Setup();
    }

    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static string Hint => Find<Monologue>().ui.activeSelf ? Find<Monologue>().textUI.text : null;

    /// <summary>Holds a keyboard key for some frames, then releases it and runs one more frame.</summary>
    protected static void Hold(string key, int frames = 1)
    {
        if (key == "up" || key == "down") key += "Arrow";
        InputSystem.Press("<Keyboard>/" + key);
        EngineHost.RunFrames(frames);
        InputSystem.Release("<Keyboard>/" + key);
        EngineHost.Frame();
    }

    /// <summary>The engine loads the first scene of the build; MainMenu loads Static.</summary>
    protected static void StartGame()
    {
        SceneManager.LoadScene(0);
        EngineHost.RunFrames(3);
    }

    /// <summary>Starts the game and fades from the main menu into a room, as New Game does.</summary>
    protected static void EnterRoom(string scene, int buildIndex, Vector2 position = default)
    {
        StartGame();
        Go(scene, buildIndex, null, position);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    /// <summary>Fades into a scene as a FadeTo trigger does (2.5 s), calling each before every frame.</summary>
    protected static void Go(string scene, int buildIndex, Action each = null, Vector2 position = default)
    {
        SceneTransition.Instance.Ready(GameScenes.FadeTo(scene, buildIndex, position, GameState.State.Playing));
        SceneTransition.Instance.StartTransition(Player);
        for (int frame = 0; frame < 125; frame++, EngineHost.Frame())
            each?.Invoke();
    }

    /// <summary>The material PostProcessLighting keeps to itself.</summary>
    protected static Material Lighting => (Material)typeof(PostProcessLighting).GetField("lightingMaterial", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<PostProcessLighting>());

    /// <summary>A dialog state whose Yarn script is one Start node with this body.</summary>
    protected static DialogState Says(string body)
    {
        var state = ScriptableObject.CreateInstance<DialogState>();
        state.yarnScript = new TextAsset("title: Start\n---\n" + body + "\n===\n");
        return state;
    }

    int builtScenes = 3;

    /// <summary>Adds a room to the build after the example's scenes and gives its build index.</summary>
    protected int AddRoom(string name, Action build)
    {
        EngineHost.AddScene(name, build);
        return builtScenes++;
    }
}
