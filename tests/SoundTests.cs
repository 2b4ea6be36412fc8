/*
 * These tests check sound playback. SoundManager plays clips by name and only logs unknown names,
 * and AmbientSound crossfades only when the clip changes. Dialogue commands start and stop a
 * source that AudioFader ramps, FilterSFX sets its volume by the player's distance, and Coughing
 * restarts its delay when the player moves. Sources record one-shots in playedOneShots, and the
 * volume checks sample an AudioSource frame by frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static AreaHealTests;

/// <summary>Named sounds, ambience, fades, sound commands, the filter sound and coughing.</summary>
public class SoundTests : GameTest
{
    static AudioSource Sounds => Find<SoundManager>().GetComponent<AudioSource>();

    [Fact]
    public void DoorSoundsLoadOnceAndEachCallForAnUnknownNameLogs()
    {
        var early = new AudioClip();
        // Playing from a sceneLoaded handler for Static checks that SoundManager accepts calls as
        // soon as that scene loads. The early clip is the only one-shot recorded.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Static") SoundManager.Instance.PlayOneShot(early); };
        EnterRoom("Room", 2);
        Assert.Same(early, Assert.Single(Sounds.playedOneShots));
        Sounds.playedOneShots.Clear();
        // The player walks 48 frames to the locked door and presses twice. Both shots are the same
        // clip instance named snd_DoorLocked, so it was loaded once and reused.
        Hold("d", 48);
        Hold("e");
        Hold("e");
        var shots = Sounds.playedOneShots;
        Assert.Equal("snd_DoorLocked", shots[0].name);
        Assert.Equal(shots, new[] { shots[0], shots[0] });

        shots.Clear();
        SoundManager.Instance.PlayOneShot("snd_None");
        SoundManager.Instance.PlayOneShot("snd_None");
        Assert.Empty(shots);
        // Each log holds the name in quotes, so the second piece of the split is that name. Both
        // calls log, which shows that failures are not cached.
        Assert.Equal(new[] { "snd_None", "snd_None" }, errors.Select(e => e.Split('"')[1]));
    }

    [Fact]
    public void AmbienceCrossFadesToANewClipAndKeepsTheSameOne()
    {
        AudioClip drip = new AudioClip(), wind = new AudioClip();
        int cave = AddRoom("Cave", () => new GameObject("Ambience").AddComponent<AmbientSoundController>().ambienceSound = drip);
        int hall = AddRoom("Hall", () => new GameObject("Ambience").AddComponent<AmbientSoundController>().ambienceSound = wind);
        EnterRoom("Cave", cave);
        var source = Find<AmbientSound>().GetComponent<AudioSource>();
        Assert.Equal((drip, 1f, true, true), (source.clip, source.volume, source.isPlaying, source.loop));

        float lastDrip = 1, firstWind = -1;
        // While the player moves, the callback keeps the last volume heard on drip and the first
        // volume heard on wind. This shows drip fades to 0 before wind starts just above 0.
        Go("Hall", hall, () => _ = source.clip == drip ? lastDrip = source.volume : firstWind < 0 ? firstWind = source.volume : 0);
        EngineHost.RunSeconds(1);
        Assert.True(lastDrip <= 0 && firstWind is >= 0 and < 0.1f);
        Assert.Equal((wind, 1f), (source.clip, source.volume));

        // Moving to a room with the same clip keeps the volume at 1 throughout, with no fade.
        Go("Hall", hall, () => Assert.Equal(1f, source.volume));
        Assert.True(source.isPlaying);

        // Changing the clip twice in a row still ends on wind at full volume once the fades
        // finish.
        AmbientSound.Instance.PlayAmbiance(drip);
        EngineHost.RunSeconds(1.5f);
        Assert.Same(drip, source.clip);
        AmbientSound.Instance.PlayAmbiance(wind);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal((wind, 1f), (source.clip, source.volume));
    }

    [Fact]
    public void DialogueCommandsPlayAndStopASoundThatFadesInAndOut()
    {
        int studio = AddRoom("Studio", () =>
        {
            var radio = new GameObject("Radio");
            radio.AddComponent<playSound>();
            radio.GetComponent<AudioSource>().volume = 0.8f;
            radio.AddComponent<AudioFader>().fadeInOnAwake = true;
            Npc("Host", "<<playSound Radio>>\nMusic!\n<<stopSound Radio>>\nSilence.");
        });
        EnterRoom("Studio", studio);
        var radio = GameObject.Find("Radio").GetComponent<AudioSource>();
        // Holding "e" starts the dialogue, whose first command starts the radio. "enter" then
        // advances to stopSound.
        Hold("e", 50);
        Assert.True(radio.isPlaying);
        Hold("enter");
        Assert.False(radio.isPlaying);

        var fader = radio.GetComponent<AudioFader>();
        fader.FadeOut();
        fader.FadeIn();
        var volumes = new float[110];
        for (int i = 0; i < 110; i++, EngineHost.Frame())
            volumes[i] = radio.volume;
        // From the sampled volumes, the source passes about 0.4 at frame 25, drops to 0 and climbs
        // back to the 0.8 it started with.
        Assert.Equal(0.4f, volumes[25], 1);
        Assert.True(volumes.Min() <= 0 && volumes[^1] >= 0.8f);
    }

    [Fact]
    public void FilterSoundFallsOffWithSquaredDistanceAndWorksFromTheFinale()
    {
        AudioClip broken = new AudioClip(), working = new AudioClip();
        var beat = LungsAreaState.StoryBeat.CleaningTheFilter;
        int vent = AddRoom("Vent", () =>
        {
            new GameObject("AreaState").AddComponent<LungsAreaState>().currentStoryBeat = beat;
            var filter = new GameObject("Filter").AddComponent<FilterSFX>();
            filter.source = filter.GetComponent<AudioSource>();
            filter.maxDistance = 8;
            (filter.notWorking, filter.working) = (broken, working);
        });
        EnterRoom("Vent", vent, new Vector2(2, 0));
        var source = Find<FilterSFX>().source;
        Assert.Equal((broken, 1f, true), (source.clip, source.volume, source.isPlaying));
        Hold("d", 10);
        // The player starts at x = 2 and walks 10 frames to 2.9, so d² = 8.41 and the volume is 1
        // - (8.41 - 8) / 8 ≈ 0.949.
        Assert.Equal(1 - (2.9f * 2.9f - 8) / 8, source.volume, 3);

        LungsAreaState.Instance.currentStoryBeat = LungsAreaState.StoryBeat.Finale;
        // After the beat is moved to Finale, reloading the room gives the filter the working clip.
        Go("Vent", vent);
        Assert.Same(working, Find<FilterSFX>().source.clip);
    }

    [Fact]
    public void IdlePlayerCoughsAfterTheDelayAndMovingRestartsIt()
    {
        EnterRoom("Room", 2);
        var cough = Player.AddComponent<Coughing>();
        cough.minDelay = cough.maxDelay = 1;
        cough.coughSounds = new[] { new AudioClip() };
        var animator = Player.GetComponent<Animator>();
        var shots = Player.GetComponent<AudioSource>().playedOneShots;
        // With a fixed 1 s delay, the Cough trigger is set by 1.1 s, but the clip plays only
        // within the next 0.5 s.
        EngineHost.RunSeconds(1.1f);
        Assert.True(animator.GetBool("Cough"));
        Assert.Empty(shots);
        EngineHost.RunSeconds(0.5f);
        Assert.Same(cough.coughSounds[0], Assert.Single(shots));

        animator.ResetTrigger("Cough");
        // After 10 frames of walking, 0.8 s is still short of the delay and 1.1 s is past it. The
        // count therefore restarts from the movement.
        Hold("d", 10);
        EngineHost.RunSeconds(0.8f);
        Assert.False(animator.GetBool("Cough"));
        EngineHost.RunSeconds(0.3f);
        Assert.True(animator.GetBool("Cough"));
    }
}
