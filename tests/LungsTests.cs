/*
 * Shared helpers build the objects for the lungs, brain and scene-part tests: placed objects,
 * prompted interactables, NPCs, sounds and sprite lists. They also provide e presses that let
 * frames pass and a reload of the active room. LungsTests builds the Lungs room at a given story
 * beat and drives it through dialogues, the filter-cleaning cutscene, the wind zone and the
 * cultist's facing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.EngineHost;
using B = LungsAreaState.StoryBeat;

/// <summary>Helpers for the lungs, brain and scene-part tests.</summary>
public abstract class PartsTest : GameTest
{
    /// <summary>
    /// At creates an empty named object at (x, y).
    /// </summary>
    protected static GameObject At(string name, float x, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    protected static GameObject Off(string name)
    {
        var go = At(name, 0);
        go.SetActive(false);
        return go;
    }

    protected static T Add<T>(string name, float x, float y = 0) where T : Component => At(name, x, y).AddComponent<T>();

    /// <summary>
    /// Put builds an object with a sprite and an Interactable, adds T, wraps it in a prompt and
    /// returns the prompt's acting component as T.
    /// </summary>
    protected static T Put<T>(string name, float x) where T : Component
    {
        var go = At(name, x);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Interactable>();
        return (T)GameScenes.Prompt(go.AddComponent<T>()).actingComponent;
    }

    protected static NPCDialog Npc(string name, float x, DialogState state)
    {
        var d = Put<NPCDialog>(name, x);
        (d.npcName, d.dialogState) = (name, state);
        return d;
    }

    protected static AudioSource Snd(Component c) => c.gameObject.AddComponent<AudioSource>();
    protected static List<Sprite> Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = "s" + i }).ToList();
    protected static string SpriteOf(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;

    /// <summary>
    /// E presses e n times and runs two frames after each press, so each interaction settles before
    /// the next one.
    /// </summary>
    protected static void E(int n = 1)
    {
        for (; n > 0; n--, RunFrames(2)) Hold("e");
    }

    /// <summary>
    /// Go unloads the active scene, waits a frame and loads the room additively, then runs three
    /// frames so the room is rebuilt from the saved state.
    /// </summary>
    protected static void Go(int room)
    {
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        Frame();
        SceneManager.LoadScene(room, LoadSceneMode.Additive);
        RunFrames(3);
    }
}

/// <summary>The lungs.</summary>
public class LungsTests : PartsTest
{
    LungsAreaState area;
    CultistController cultist;
    /// <summary>
    /// There are seven states, L1 to L7, and the tests check the cultist against them by index.
    /// </summary>
    List<DialogState> states = Enumerable.Range(1, 7).Select(i => Says("L" + i)).ToList();
    DialogState advance = Says("<<advanceStory AreaState>>");

    /// <summary>
    /// Lungs builds the room with its area state at the given beat and the Brother NPC at x 5
    /// carrying the cultist controller. more runs inside the same build, so its objects land in
    /// that room.
    /// </summary>
    int Lungs(B beat, System.Action more) => AddRoom("Lungs", () =>
    {
        area = Add<LungsAreaState>("AreaState", 0);
        (area.currentStoryBeat, area.source) = (beat, Snd(area));
        var npc = Npc("Brother", 5, Says("Hi"));
        npc.gameObject.AddComponent<Animator>();
        cultist = npc.gameObject.AddComponent<CultistController>();
        (cultist.dialog, cultist.states) = (npc, states);
        more();
    });

    [Fact]
    public void CleaningTheFilterTeleportsThenTheLeaderStartsTheFinale()
    {
        AirFilterCutscene cut = null;
        int room = Lungs(B.SearchingLastProof, () =>
        {
            // The filter's dialogue advances the story and then starts the cleaning cutscene.
            var filter = Npc("DirtyFilter", 1, advance);
            cut = Add<AirFilterCutscene>("Cutscene", 20, 3);
            filter.onDialogEnd.AddListener(cut.StartCleaningCutscene);
            // Tp adds a teleportNPC to the component's object with a target spot at (x, 9).
            teleportNPC Tp(Component c, float x) { var t = c.gameObject.AddComponent<teleportNPC>(); t.teleportToPosition = At("Spot", x, 9).transform; return t; }
            (cut.cleaningSound, cut.leaderDialog) = (Snd(cut), Npc("Leader", 50, advance));
            (cut.airFilterDirty, cut.airFilterClean, cut.leader) = (Tp(filter, 30), Tp(At("Clean", 40).transform, 1), Tp(cut.leaderDialog, 21));
            cut.cultists2Teleport = new[] { Tp(cultist, 22) };
            // Rubble whose beat the story has reached is gone. Rubble5 is removed at load, while
            // Rubble6 stays until the story reaches CleaningTheFilter.
            Add<DebreeRemover>("Rubble5", 9).beat = B.SearchingLastProof;
            Add<DebreeRemover>("Rubble6", 9).beat = B.CleaningTheFilter;
            var sfx = Add<FilterSFX>("Sfx", 0);
            (sfx.source, sfx.notWorking, sfx.working) = (sfx.GetComponent<AudioSource>(), new AudioClip { name = "broken" }, new AudioClip { name = "working" });
        });
        EnterRoom("Lungs", room);
        var sound = Find<FilterSFX>().source;
        Assert.Equal("broken", sound.clip.name);
        Assert.False(GameObject.Find("Rubble5"));
        Assert.True(GameObject.Find("Rubble6"));

        // Talking to the filter moves the story to CleaningTheFilter, gives the cultist states[5]
        // and enters Dialog. After 2.1 seconds the player is at the cutscene's (20, 3), every
        // teleportNPC is at its spot and the cleaning sound plays.
        E();
        Assert.Equal(B.CleaningTheFilter, area.currentStoryBeat);
        Assert.Same(states[5], cultist.dialog.dialogState);
        Assert.Equal(GameState.State.Dialog, GameState.Instance.currentState);
        RunSeconds(2.1f);
        Assert.Equal(new Vector3(20, 3), Player.transform.position);
        Assert.All(Object.FindObjectsOfType<teleportNPC>(), t => Assert.Equal(t.teleportToPosition.position, t.transform.position));
        Assert.True(cut.cleaningSound.isPlaying);

        // After 9.5 more seconds the filter works and the story reaches Finale. The cultist gets
        // states[6], and the area sound plays while the camera shakes at frequency 6.
        RunSeconds(9.5f);
        Assert.Equal("working", sound.clip.name);
        Assert.Equal(B.Finale, area.currentStoryBeat);
        Assert.Same(states[6], cultist.dialog.dialogState);
        Assert.True(area.source.isPlaying && CameraFollow.Instance.shaking);
        Assert.Equal(6f, CameraFollow.Instance.shakeFrequency);

        // Reloading the room keeps the progress: Rubble6 is gone and the filter still plays its
        // working clip.
        Go(room);
        Assert.False(GameObject.Find("Rubble6"));
        Assert.Equal("working", Find<FilterSFX>().source.clip.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void CultistsWindAndTheHintFollowBeatAndPlayer()
    {
        // states is replaced before Lungs runs, so the cultist uses this two-entry list, whose
        // entry 0 is null.
        states = new List<DialogState> { null, Says("Two") };
        Windzone w = null;
        int room = Lungs(B.FirstEncounter, () =>
        {
            var guide = Npc("Guide", 1, advance);
            guide.onDialogEnd.AddListener(area.ShowHint);
            guide.onDialogEnd.AddListener(Add<AirFilterCutscene>("Cutscene", 20).StartCleaningCutscene);
            w = Add<Windzone>("Wind", 9);
            (w.curve, w.min, w.minVolume, w.maxVolume) = (AnimationCurve.Linear(0, 0, 1, 1), 50, 0.2f, 0.6f);
            (w.particles, w.sound) = (w.gameObject.AddComponent<ParticleSystem>(), Snd(w));
        });
        EnterRoom("Lungs", room);
        // f is computed from the zone's private time, read by reflection, and every expected value
        // scales with it. For example, f of 0.5 gives a force of 125, an alpha of 0.5 and a volume
        // of 0.4.
        var f = 2.02f - (float)typeof(Windzone).GetField("time", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w);
        Assert.Equal(f * 150 + 50, w.GetComponent<AreaEffector2D>().forceMagnitude, 2);
        Assert.Equal(f, w.particles.main.startColor.a, 3);
        Assert.Equal(f * 0.4f + 0.2f, w.sound.volume, 3);
        // The first E gives the cultist a state outside the list and the name Cultist. The second
        // shows no hint. The third reaches SecondCommandment with states[1], shows the hint and
        // returns to Playing.
        E();
        Assert.DoesNotContain(cultist.dialog.dialogState, states);
        Assert.Equal("Cultist", cultist.dialog.npcName);
        E();
        Assert.Null(Hint);
        E();
        Assert.Equal(B.SecondCommandment, area.currentStoryBeat);
        Assert.Same(states[1], cultist.dialog.dialogState);
        Assert.StartsWith("I probably", Hint);
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);

        // The cultist at x 5 turns to direction 0 with the player at 4.5, to 1 from 4.6 to 5.4,
        // and to 2 at 5.5.
        foreach (var (x, dir) in new[] { (4.5f, 0), (4.6f, 1), (5.4f, 1), (5.5f, 2) })
        {
            Player.transform.position = new Vector3(x, 0);
            Frame();
            Assert.Equal(dir, cultist.GetComponent<Animator>().GetInteger("Direction"));
        }
    }
}
