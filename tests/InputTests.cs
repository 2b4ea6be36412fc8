/*
 * Plays the main menu, walking and interaction with simulated keys. Menu tests build a three-item
 * list and check where the ► marker sits as keys wrap it around. Walking tests press and release
 * keys over counted frames and read position and animator values. Interaction tests set up levers
 * and a radius zone, then check which interactable is aimed at, its prompt text, and the reach
 * radius.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using InputSystem = UnityEngine.InputSystem.InputSystem;

/// <summary>The main menu, walking and interaction, played with keys.</summary>
public class InputTests : GameTest
{
    [Fact]
    public void MenuMarkerMovesWrapsAndRepeatsAndTheActionKeyRunsTheItem()
    {
        int options = 0;
        // The menu scene's items call either real menu actions or a counter, so enter can be
        // checked both ways.
        int menuScene = AddRoom("Menu3", () =>
        {
            new GameObject("GameInitializer").AddComponent<GameInitializer>();
            var list = new GameObject("Menu").AddComponent<MenuList>();
            var actions = list.gameObject.AddComponent<MainMenuActions>();
            actions.newGameTransition = GameScenes.FadeTo("Room", 2, Vector2.zero, GameState.State.Playing);
            list.items = new[]
            {
                GameScenes.MenuItem(list, "New Game", actions.NewGame),
                GameScenes.MenuItem(list, "Options", () => options++),
                GameScenes.MenuItem(list, "Exit", actions.ExitGame),
            };
        });
        SceneManager.LoadScene(menuScene);
        EngineHost.RunFrames(3);
        // Marked returns the name of the one item whose text starts with the marker.
        string Marked() => System.Array.Find(Find<MenuList>().items, i => i.GetComponent<Text>().text.StartsWith("►")).name;

        Assert.Equal("New Game", Marked());
        Hold("down");
        Assert.Equal("Options", Marked());
        Hold("enter");
        Assert.Equal(1, options);
        // Eleven downs from Options wrap the list: index 1 plus 11 is 12, and 12 mod 3 is 0, which
        // is New Game.
        Hold("down", 11);
        Assert.Equal("New Game", Marked());
        Hold("up");
        Assert.Equal("Exit", Marked());
        // One down from Exit wraps to New Game, so enter starts the fade to Room.
        Hold("down");
        Hold("enter");
        Assert.Equal(GameState.State.SceneTransition, GameState.Instance.currentState);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);
    }

    [Fact]
    public void MoveKeysWalkThePlayerOnlyWhilePlaying()
    {
        EnterRoom("Room", 2, new Vector2(0, -3));
        var animator = Player.GetComponent<Animator>();
        InputSystem.Press("<Keyboard>/d");
        InputSystem.Press("<Keyboard>/w");
        // A diagonal walk for ten frames moves both axes by the same 0.636. The animator gets the
        // normalized direction of about 0.707 per axis, and a footstep one-shot lands on the
        // second AudioSource.
        EngineHost.RunFrames(10);
        Assert.Equal(new Vector3(0.636f, -2.364f), Player.transform.position, new Near3());
        Assert.Equal(0.707f, animator.GetFloat("Horizontal"), 3);
        Assert.Equal(0.707f, animator.GetFloat("Vertical"), 3);
        Assert.NotEmpty(Player.GetComponents<AudioSource>()[1].playedOneShots);
        InputSystem.Release("<Keyboard>/w");
        InputSystem.Release("<Keyboard>/d");
        EngineHost.RunFrames(2);
        Assert.Equal(0, animator.GetFloat("Horizontal"));

        // A move key that is held when the menu opens and released while it is open must leave the
        // player still after the menu closes.
        InputSystem.Press("<Keyboard>/d");
        EngineHost.RunFrames(5);
        Hold("escape");
        InputSystem.Release("<Keyboard>/d");
        Hold("escape", 2);
        var stopped = Player.transform.position;
        EngineHost.RunFrames(5);
        Assert.Equal(stopped, Player.transform.position);

        // Dialog and MainMenu also block walking.
        foreach (var state in new[] { GameState.State.Dialog, GameState.State.MainMenu })
        {
            GameState.Instance.currentState = state;
            var before = Player.transform.position;
            Hold("a", 10);
            Assert.Equal(before, Player.transform.position);
        }
    }

    [Fact]
    public void NearestInteractableShowsItsPromptWithTheInteractKeyAndRunsOnE()
    {
        int room = AddRoom("Levers", () =>
        {
            // Near lies 0.8 from the origin and Far lies 1.2 from it, so Near is the one aimed at,
            // and only its prompt shows.
            foreach (var (name, x, y) in new[] { ("Near", 0.8f, 0f), ("Far", 0f, -1.2f) })
            {
                var lever = new GameObject(name).AddComponent<Lever>();
                lever.transform.position = new Vector3(x, y);
                lever.stick = GameScenes.Child(lever.gameObject, "Stick");
                GameScenes.Prompt(lever).dialog = "Turn";
            }
        });
        EnterRoom("Levers", room);
        var near = GameObject.Find("Near").GetComponent<Interactable>();
        var far = GameObject.Find("Far").GetComponent<Interactable>();

        Assert.Same(near, Player.GetComponentInChildren<Interactor>().aimingInteractable);
        Assert.True(near.hint.activeSelf);
        Assert.False(far.hint.activeSelf);
        Assert.Equal("[E] Turn off", near.textMesh.text);

        // Once a gamepad is added, the prompt shows [A] instead of [E]. The e press turns only
        // Near off, so its prompt now offers Turn on.
        InputSystem.AddDevice<Gamepad>();
        Hold("e");
        Assert.Equal(LeverState.OFF, near.GetComponent<Lever>().state);
        Assert.Equal(LeverState.ON, far.GetComponent<Lever>().state);
        Assert.Equal("[A] Turn on", near.textMesh.text);

        // A separate Interactor on a trigger circle placed at Far aims at Far, so each interactor
        // aims by its own collider.
        var reach = new GameObject("Reach", typeof(Rigidbody2D)).AddComponent<CircleCollider2D>();
        (reach.isTrigger, reach.transform.position) = (true, far.transform.position);
        var alone = reach.gameObject.AddComponent<Interactor>();
        alone.interactorCollider = reach;
        EngineHost.RunFrames(2);
        Assert.Same(far, alone.aimingInteractable);
    }

    [Fact]
    public void RadiusZoneWidensTheReachWhileThePlayerIsInsideIt()
    {
        int room = AddRoom("Zone", () =>
        {
            var zone = new GameObject("Zone").AddComponent<ChangeInteractionRadius>();
            zone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            zone.radius = 3;
        });
        // The player starts inside the zone's box trigger, so the reach radius is 3. Walking forty
        // frames right leaves the zone and the radius falls to 1.
        EnterRoom("Zone", room);
        var reach = Player.GetComponentInChildren<Interactor>().interactorCollider;
        Assert.Equal(3, reach.radius);
        Hold("d", 40);
        Assert.Equal(1, reach.radius);
    }
}

/// <summary>
/// Counts vectors as equal when they are within 0.01 units of each other. GetHashCode returns 0 for
/// every vector, so hashing never separates vectors that Equals treats as equal.
/// </summary>
class Near3 : System.Collections.Generic.IEqualityComparer<Vector3>
{
    public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.01f;
    public int GetHashCode(Vector3 v) => 0;
}
