/*
 * These tests cover game start and the three kinds of scene transition trigger, plus a hazard area
 * that resets the player. Trigger places a SceneTransitionTrigger at (x, 0) with its transition
 * info. In most tests the player holds "d" for 25 frames to walk into whatever sits at x = 3. The
 * tests then run the engine long enough for the transition to finish and check the game state, the
 * active scene and the player position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start and scene transitions.</summary>
public class SceneTests : GameTest
{
    [Fact]
    public void MainMenuLoadsStaticOnceAndPutsThePlayerAtTheOrigin()
    {
        StartGame();
        Assert.True(SceneManager.GetSceneByName("Static").isLoaded);
        Assert.Equal(GameState.State.MainMenu, GameState.Instance.currentState);
        Assert.Equal(Vector3.zero, Player.transform.position);

        // Reloading build scene 0 additively runs startup a second time. With two scenes loaded
        // and a single Player-tagged object, Static and the player were not created again.
        SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName("MainMenu"));
        EngineHost.Frame();
        SceneManager.LoadScene(0, LoadSceneMode.Additive);
        EngineHost.RunFrames(3);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Equal(GameState.State.MainMenu, GameState.Instance.currentState);
    }

    static SceneTransitionTrigger Trigger(float x, SceneTransitionInfo info)
    {
        var trigger = new GameObject("Trigger").AddComponent<SceneTransitionTrigger>();
        trigger.transform.position = new Vector3(x, 0);
        trigger.transitionInfo = info;
        return trigger;
    }

    [Fact]
    public void WalkingIntoAMoveToTriggerWalksThePlayerIntoTheNextScene()
    {
        int yard = AddRoom("Yard", () => new GameObject("Tree"));
        int hall = AddRoom("Hall", () => Trigger(3, new SceneTransitionInfo
        {
            type = SceneTransitionType.MoveTo,
            sceneForBuild = new SceneInfo { name = "Yard", buildIndex = yard },
            newPlayerPosition = new Vector2(5, 0),
        }));
        EnterRoom("Hall", hall);

        // Walking into the MoveTo trigger switches the state to SceneTransition, and 1.5 s is
        // enough for the move to finish.
        Hold("d", 25);
        Assert.Equal(GameState.State.SceneTransition, GameState.Instance.currentState);
        EngineHost.RunSeconds(1.5f);

        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);
        Assert.Equal("Yard", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("Hall").isLoaded);
        Assert.True(Vector2.Distance(Player.transform.position, new Vector2(5, 0)) <= 0.1f);
        // The saved playerPosition is compared with VectorNear, so small drift within 0.1 passes.
        Assert.Equal(new Vector2(5, 0), GameState.Instance.playerPosition, new VectorNear());
    }

    [Fact]
    public void LocalTriggerPutsThePlayerAtItsOffsetInTheSameScene()
    {
        int hall = AddRoom("Hall", () => Trigger(3, new SceneTransitionInfo { type = SceneTransitionType.Local, newPlayerPosition = new Vector2(0, 4) }));
        EnterRoom("Hall", hall);

        // A Local trigger stays in the same scene and applies its offset to the trigger's spot at
        // (3, 0), giving y = 4. The x range allows the player to drift up to 0.5 past it.
        Hold("d", 25);
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);
        Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Player.transform.position.y);
        Assert.InRange(Player.transform.position.x, 3, 3.5f);
    }

    [Fact]
    public void FadeToTriggerFadesOutAndInAndLandsInItsState()
    {
        int yard = AddRoom("Yard", () => new GameObject("Tree"));
        int hall = AddRoom("Hall", () => Trigger(3, GameScenes.FadeTo("Yard", yard, new Vector2(-4, 2), GameState.State.Cutscene)));
        EnterRoom("Hall", hall);
        var material = Lighting;

        Hold("d", 25);
        float strongest = 0;
        // The loop records the peak of _FadeStrength over 125 frames. Reaching 1 means the screen
        // faded fully to black, and the value is back at 0 when the loop ends.
        for (int frame = 0; frame < 125; frame++, EngineHost.Frame())
            strongest = Mathf.Max(strongest, material.GetFloat("_FadeStrength"));
        Assert.Equal(1, strongest);
        Assert.Equal(Color.black, material.GetColor("_FadeColor"));

        Assert.Equal(0, material.GetFloat("_FadeStrength"));
        // The game resumes in the state the info asked for, Cutscene, at the exact position given.
        Assert.Equal(GameState.State.Cutscene, GameState.Instance.currentState);
        Assert.Equal("Yard", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(-4, 2), Player.transform.position);
    }

    [Fact]
    public void DangerousObjectInATriggerAreaResetsThePlayerToTheLastSavedPosition()
    {
        int pit = AddRoom("Pit", () =>
        {
            var area = new GameObject("Spikes").AddComponent<TriggerArea>();
            area.transform.position = new Vector3(3, 0);
            area.actingComponent = area.gameObject.AddComponent<DangerousObject>();
        });
        EnterRoom("Pit", pit);
        // This stands in for the last saved spot that the hazard sends the player back to.
        GameState.Instance.playerPosition = new Vector2(-2, 1);
        var spikes = GameObject.Find("Spikes");

        Hold("d", 25);
        Assert.Equal(GameState.State.SceneTransition, GameState.Instance.currentState);
        EngineHost.RunSeconds(2.5f);

        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);
        Assert.Equal("Pit", SceneManager.GetActiveScene().name);
        // The Spikes object found before has been destroyed, so it compares false in Unity. A new
        // Spikes object exists, which shows the Pit scene was loaded again rather than kept.
        Assert.False(spikes);
        Assert.True(GameObject.Find("Spikes"));
        Assert.Equal(new Vector3(-2, 1), Player.transform.position);
    }
}

/// <summary>
/// Treats two vectors as equal when they are at most 0.1 apart.
/// </summary>
class VectorNear : System.Collections.Generic.IEqualityComparer<Vector2>
{
    public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) <= 0.1f;
    /// <summary>
    /// Every vector gets the same hash, so hash-based comparisons fall through to the distance
    /// check in Equals.
    /// </summary>
    public int GetHashCode(Vector2 v) => 0;
}
