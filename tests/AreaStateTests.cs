/*
 * Tests GeneralAreaState: a second area state of the current type is removed and the first stays
 * current, while another type takes over without destroying it; PositionWatcher positions are
 * restored when a room loads again; and SetState/GetStateFor keep one value per id and type.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One area state per type survives, and per-object state is kept by id.</summary>
public class AreaStateTests : GameTest
{
    [Fact]
    public void SecondAreaStateOfATypeIsDestroyedAndAnotherTypeTakesOver()
    {
        EnterRoom("Room", 2);
        var first = GeneralAreaState.CurrentAreaState;
        int again = AddRoom("Again", () => new GameObject("AreaState").AddComponent<MainAreaState>());
        int test = AddRoom("Test", () => new GameObject("AreaState").AddComponent<TestAreaState>());

        // The room is loaded additively so the first room stays loaded, and two frames run before
        // anything is checked.
        SceneManager.LoadScene(again, LoadSceneMode.Additive);
        EngineHost.RunFrames(2);
        Assert.Same(first, GeneralAreaState.CurrentAreaState);
        Assert.Single(Object.FindObjectsOfType<MainAreaState>());

        SceneManager.LoadScene(test, LoadSceneMode.Additive);
        EngineHost.RunFrames(2);
        Assert.IsType<TestAreaState>(GeneralAreaState.CurrentAreaState);
        // Unity's bool conversion is false for a destroyed object, so this checks that the
        // takeover left the first state alive.
        Assert.True(first);

        SceneManager.LoadScene(again, LoadSceneMode.Additive);
        EngineHost.RunFrames(2);
        Assert.Same(first, GeneralAreaState.CurrentAreaState);
        Assert.Single(Object.FindObjectsOfType<MainAreaState>());
    }

    [Fact]
    public void PositionIsStoredByIdAndRestoredWhenTheRoomLoadsAgain()
    {
        int room = AddRoom("Store", () =>
        {
            new GameObject("AreaState").AddComponent<MainAreaState>();
            // The two objects named "Rock" show that the test expects stored positions not to mix
            // up objects that share a name.
            foreach (var (name, x) in new[] { ("Crate", 2f), ("Rock", 50f), ("Rock", 60f) })
            {
                var watched = new GameObject(name);
                watched.transform.position = new Vector3(x, 2);
                watched.AddComponent<PositionWatcher>();
            }
        });
        EnterRoom("Store", room);
        Assert.Equal(new[] { 2f, 50f, 60f }, Object.FindObjectsOfType<PositionWatcher>().Select(w => w.transform.position.x));
        GameObject.Find("Crate").transform.position = new Vector3(5, 1);

        // Crate is built at (2, 2) but is expected to come back at (5, 1), the position it had
        // when the scene was unloaded.
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        EngineHost.Frame();
        SceneManager.LoadScene(room, LoadSceneMode.Additive);
        EngineHost.RunFrames(2);

        Assert.Equal(new Vector3(5, 1), GameObject.Find("Crate").transform.position);
    }

    [Fact]
    public void StatesAreKeptPerTypeAndIdAndMissingOnesReadAsDefault()
    {
        EnterRoom("Room", 2);
        var area = GeneralAreaState.CurrentAreaState;
        // The second write to id 7 replaces Down for Left. Ids 7 and 8 each hold a value of only
        // one type, so reading the other type gives its default: None and null.
        area.SetState(7, PipeDirection.Left);
        area.SetState(7, PipeDirection.Down);
        area.SetState(8, "eight");

        Assert.Equal(PipeDirection.Down, area.GetStateFor<PipeDirection>(7));
        Assert.Equal(PipeDirection.None, area.GetStateFor<PipeDirection>(8));
        Assert.Null(area.GetStateFor<string>(7));
        Assert.Equal("eight", area.GetStateFor<string>(8));
    }
}
