/*
 * Drives the in-game menu with keys in a room entered at build index 2. Escape does nothing during
 * a cutscene and otherwise toggles between Playing and Menu. The second item saves and logs a
 * message, and the third hides the menu, stops camera shake and fades to MainMenu within 2.5
 * seconds, unloading Room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The in-game menu.</summary>
public class IngameMenuTests : GameTest
{
    [Fact]
    public void EscapePausesAndResumesAndTheMenuSavesAndFadesToTheMainMenu()
    {
        EnterRoom("Room", 2);
        var menu = Find<IngameMenuActions>();
        var logs = new List<string>();
        // Every log line is captured so that the save message can be found.
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        GameState.Instance.currentState = GameState.State.Cutscene;
        Hold("escape");
        Assert.False(menu.IngameMenuUI.activeSelf);
        GameState.Instance.currentState = GameState.State.Playing;

        Hold("escape");
        Assert.True(menu.IngameMenuUI.activeSelf);
        Assert.Equal(GameState.State.Menu, GameState.Instance.currentState);
        Hold("escape");
        Assert.False(menu.IngameMenuUI.activeSelf);
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);

        Hold("escape");
        Hold("down");
        Hold("enter");
        Assert.Contains("You successfully saved the game!", logs);
        // Shaking is switched on by hand so the test can show that leaving for the main menu
        // switches it off.
        CameraFollow.Instance.shaking = true;
        Hold("down");
        Hold("enter");
        Assert.False(menu.IngameMenuUI.activeSelf || CameraFollow.Instance.shaking);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("Room").isLoaded);
        Assert.Equal(GameState.State.MainMenu, GameState.Instance.currentState);
        Assert.Empty(errors);
    }
}
