/*
 * Checks that lighting follows the room. Each room's AmbienceController sets the shader's shadow
 * strength and colours, blending them over the move to a new room. Light sources feed a private
 * static list used for the light texture, and cutscenes show a fixed texture instead. Electric
 * parts are sampled every frame for their position and sprite.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static AreaHealTests;

/// <summary>Ambience blends, the light texture, electric parts (fades: SceneTests).</summary>
public class LightingTests : GameTest
{
    [Fact]
    public void EachRoomsAmbienceBlendsInOverASecondAndLandsOnIt()
    {
        AmbienceSettings dusk = Ambience(0.8f, Color.grey), noon = Ambience(0.1f, Color.white);
        noon.ambientColorShadow = Color.red;
        int west = AddRoom("West", () => new GameObject().AddComponent<AmbienceController>().settings = dusk);
        int east = AddRoom("East", () => new GameObject().AddComponent<AmbienceController>().settings = noon);
        EnterRoom("West", west);
        Assert.Equal(0.8f, Lighting.GetFloat("_ShadowStr"));

        var shadow = new List<float>();
        // _ShadowStr is sampled during the move to East. A value strictly between 0.11 and 0.79
        // shows a blend rather than a jump, and afterwards every value matches East's settings,
        // including the red shadow colour.
        Go("East", east, () => shadow.Add(Lighting.GetFloat("_ShadowStr")));
        Assert.Contains(shadow, s => s > 0.11f && s < 0.79f);
        Assert.Equal(0.1f, Lighting.GetFloat("_ShadowStr"));
        Assert.Equal(Color.white, Lighting.GetColor("_AmbientLight"));
        Assert.Equal(Color.red, Lighting.GetColor("_AmbientShadow"));
    }

    [Fact]
    public void WorkingSettingsReplaceTheRoomsOnceWoodyIsFree()
    {
        AmbienceSettings broken = Ambience(0.9f, Color.grey), working = Ambience(0.3f, Color.white);
        int shop = AddRoom("Shop", () =>
        {
            new GameObject("AreaState").AddComponent<JointsAreaState>();
            var room = new GameObject("RoomSettings");
            room.AddComponent<AmbienceController>().settings = broken;
            var change = new GameObject().AddComponent<ChangeRoomSettings>();
            (change.roomSettings, change.workingSettings) = (room, working);
        });
        EnterRoom("Shop", shop);
        Assert.Equal(0.9f, Lighting.GetFloat("_ShadowStr"));

        ((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsFree = true;
        // Once Woody is free, reloading Shop swaps in the working settings, with a shadow strength
        // of 0.3.
        Go("Shop", shop);
        Assert.Empty(errors);
        Assert.Equal(0.3f, Lighting.GetFloat("_ShadowStr"));
    }

    [Fact]
    public void LightSourcesFeedTheLightTextureExceptInCutscenes()
    {
        int cave = AddRoom("Cave", () =>
        {
            var torch = new GameObject("Torch") { transform = { position = new Vector3(2, 3) } }.AddComponent<LightSource>();
            (torch.amplitude, torch.strength) = (0, 0.7f);
        });
        EnterRoom("Cave", cave);
        // The private static light list is read by reflection. Its single entry holds the torch's
        // x, y and strength in the x, y and w places.
        var lights = (List<Vector4>)typeof(LightTextureCreator).GetField("lightSources", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Equal(new[] { new Vector4(2, 3, 4, 0.7f) }, lights);
        Assert.Equal(569, Lighting.GetTexture("_LightTex").width);

        // In a cutscene, one frame is enough for the shader to get the cutscene texture itself.
        var creator = Find<LightTextureCreator>();
        creator.cutsceneTexture = new Texture2D(4, 4);
        GameState.Instance.currentState = GameState.State.Cutscene;
        EngineHost.Frame();
        Assert.Same(creator.cutsceneTexture, Lighting.GetTexture("_LightTex"));
    }

    [Fact]
    public void ElectricPartsMoveBetweenTheirBoundsAndFlickerThroughDifferentSprites()
    {
        var sprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
        int lab = AddRoom("Lab", () =>
        {
            var anim = new GameObject("Spark").AddComponent<ElectricSpriteAnim>();
            (anim.sprites, anim.timeBetweenFrames) = (sprites, 0.1f);
            anim.gameObject.AddComponent<SpriteRenderer>();
            var handler = anim.gameObject.AddComponent<ElectricHandler>();
            (handler.speed, handler.maxPos) = (2, 1);
        });
        EnterRoom("Lab", lab);
        var spark = GameObject.Find("Spark").GetComponent<SpriteRenderer>();
        var ys = new List<float>();
        // shown starts with null so that the first sprite counts as a change; its Count therefore
        // includes that extra entry.
        var shown = new List<Sprite> { null };
        // The frame advance runs after each sample, so 100 samples span 100 frames.
        for (int i = 0; i < 100; i++, EngineHost.Frame())
        {
            ys.Add(spark.transform.localPosition.y);
            if (shown[^1] != spark.sprite) shown.Add(spark.sprite);
        }
        // The part swings between 0 and its maxPos of 1 to one decimal place, its sprite changes
        // give 15 to 22 entries, and it uses all three sprites.
        Assert.Equal(0, ys.Min(), 1);
        Assert.Equal(1, ys.Max(), 1);
        Assert.InRange(shown.Count, 15, 22);
        Assert.Equal(3, shown.Skip(1).Distinct().Count());
    }
}
