// The host: starts the game as the engine would (loads the first scene of the build), turns each line of
// standard input into a key press and prints what a player would see change.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using InputSystem = UnityEngine.InputSystem.InputSystem;

public static class Program
{
    /// <summary>
    /// Words a script line may start with, mapped to the keyboard control they press. Any other
    /// first word except wait is reported as unknown and skipped.
    /// </summary>
    static readonly Dictionary<string, string> keys = new Dictionary<string, string>
    {
        ["up"] = "upArrow", ["down"] = "downArrow", ["enter"] = "enter", ["escape"] = "escape",
        ["w"] = "w", ["a"] = "a", ["s"] = "s", ["d"] = "d", ["e"] = "e", ["q"] = "q",
    };

    /// <summary>
    /// Holds what the last Report saw, so the next report prints only what changed.
    /// </summary>
    static Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main()
    {
        bool quit = false;
        // Set when the game calls Application.Quit; the loop checks it before reading the next
        // line.
        Application.quitting += () => quit = true;
        GameScenes.Setup();
        SceneManager.LoadScene(0);
        // Three frames pass before the first report, so the report shows the first scene after it
        // has loaded.
        EngineHost.RunFrames(3);
        Report();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without being echoed.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            // The optional second word is a frame count, 1 when missing or not a number. For
            // example, "d 10" holds d for 10 frames, releases it and runs 1 more frame, and "wait
            // 5" runs 5 frames.
            int frames = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 1;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "wait") EngineHost.RunFrames(frames);
            else if (!keys.TryGetValue(words[0], out var key)) { Console.WriteLine($"unknown key '{words[0]}'"); continue; }
            else
            {
                InputSystem.Press("<Keyboard>/" + key);
                EngineHost.RunFrames(frames);
                InputSystem.Release("<Keyboard>/" + key);
                // One frame after the release lets the game see the key come up before the report.
                EngineHost.RunFrames(1);
            }
            Report();
        }
        Console.WriteLine(quit ? "The game quit." : "Input ended.");
    }

    /// <summary>Prints each thing a player sees that changed since the last report.</summary>
    static void Report()
    {
        // Objects are looked up afresh each time, since a scene change can replace them; a missing
        // one gives an empty value.
        var player = GameObject.FindGameObjectWithTag("Player");
        var dialog = UnityEngine.Object.FindObjectOfType<DialogSystem>();
        var monologue = UnityEngine.Object.FindObjectOfType<Monologue>();
        var menu = UnityEngine.Object.FindObjectOfType<MenuList>();
        var now = new Dictionary<string, string>
        {
            ["scene"] = SceneManager.GetActiveScene().name,
            ["state"] = GameState.Instance.currentState.ToString(),
            ["menu"] = menu ? string.Join(" | ", menu.items.Select(i => i.GetComponent<Text>().text)) : "",
            ["hint"] = monologue && monologue.ui.activeSelf ? monologue.textUI.text : "",
            ["prompt"] = player ? player.GetComponentInChildren<Interactor>().aimingInteractable?.textMesh?.text ?? "" : "",
            ["dialogue"] = dialog && dialog.dialogCanvas.activeSelf ? dialog.dialogName.text + ": " + dialog.dialogText.text.Trim().Replace("\n", " / ") : "",
            ["options"] = dialog ? string.Join(" | ", dialog.dialogOptionTransform.GetComponentsInChildren<DialogOption>().Select(o => o.selectionIndicator.text + o.text.text)) : "",
            ["carrying"] = player ? player.GetComponent<Collector>().carringItem?.title ?? "nothing" : "",
            ["position"] = player ? ((Vector2)player.transform.position).ToString() : "",
        };
        // A key is printed when it is new or its value differs, so the first report prints every
        // key.
        foreach (var pair in now.Where(p => !shown.TryGetValue(p.Key, out var old) || old != p.Value))
            Console.WriteLine($"  {pair.Key}: {pair.Value}");
        shown = now;
    }
}
