/*
 * Tests that an NPC's <<heal AreaState>> marks the area healed, blends the lighting to the healed
 * ambience and turns healed-only parts on, and that a DontDestroyObject is carried across room
 * loads only until Woody is free. Each test builds rooms with AddRoom callbacks, enters one,
 * drives keys or frames, then checks scene objects and that no errors were recorded.
 */
using UnityEngine;
using Xunit;

/// <summary>The heal command, healed-only parts and objects kept until Woody is free.</summary>
public class AreaHealTests : GameTest
{
    /// <summary>
    /// Both ambient colours get the same value, so the tests tell the sick and healed settings
    /// apart by shadow strength, which they read back as Lighting's "_ShadowStr" float.
    /// </summary>
    internal static AmbienceSettings Ambience(float shadow, Color light)
    {
        var settings = ScriptableObject.CreateInstance<AmbienceSettings>();
        settings.shadowStrength = shadow;
        settings.ambientColorLight = settings.ambientColorShadow = light;
        return settings;
    }

    /// <summary>An NPC beside the origin with a Start node.</summary>
    internal static void Npc(string name, string body)
    {
        var dialog = new GameObject(name).AddComponent<NPCDialog>();
        dialog.transform.position = new Vector3(1, 0);
        dialog.dialogState = Says(body);
        GameScenes.Prompt(dialog);
    }

    [Fact]
    public void HealCommandFromADialogueBlendsToHealedLightAndSwitchesHealedPartsOn()
    {
        AmbienceSettings sick = Ambience(0.9f, Color.grey), healed = Ambience(0.2f, Color.white);
        // The heal command names the "AreaState" object, so the DialogueRunner splits it into the
        // command "heal" and that object and calls a [YarnCommand("heal")] method on one of its
        // components. The lamp's AudioSource is the component that ActivateIfHealed controls.
        int ward = AddRoom("Ward", () =>
        {
            new GameObject("AreaState").AddComponent<MainAreaState>().healedLighting = healed;
            new GameObject().AddComponent<AmbienceController>().settings = sick;
            var lamp = new GameObject("Lamp");
            lamp.AddComponent<ActivateIfHealed>().component = lamp.AddComponent<AudioSource>();
            Npc("Nurse", "Better now.\n<<heal AreaState>>");
        });
        EnterRoom("Ward", ward);
        Assert.False(Find<ActivateIfHealed>().component.enabled);
        Assert.Equal(0.9f, Lighting.GetFloat("_ShadowStr"));

        Hold("e", 50);
        Hold("enter");
        Assert.True(GeneralAreaState.CurrentAreaState.isHealed);
        // The shadow strength still reads the sick 0.9 after 2 s and the healed 0.2 after 3.1 s in
        // all.
        EngineHost.RunSeconds(2);
        Assert.Equal(0.9f, Lighting.GetFloat("_ShadowStr"));
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(0.2f, Lighting.GetFloat("_ShadowStr"));

        // On a fresh load of the healed ward, the lamp is expected to be on and the healed shadow
        // strength to apply at once.
        Go("Ward", ward);
        Assert.True(Find<ActivateIfHealed>().component.enabled);
        Assert.Equal(0.2f, Lighting.GetFloat("_ShadowStr"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ObjectIsKeptAcrossLoadsUntilWoodyIsFree()
    {
        int yard = AddRoom("Yard", () => new GameObject());
        int cell = AddRoom("Cell", () =>
        {
            new GameObject("AreaState").AddComponent<JointsAreaState>();
            new GameObject("Bucket").AddComponent<DontDestroyObject>();
        });
        EnterRoom("Cell", cell);
        Go("Yard", yard);
        var bucket = GameObject.Find("Bucket");
        Assert.True(bucket.GetComponent<DontDestroyObject>());

        ((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsFree = true;
        EngineHost.Frame();
        Assert.False(bucket.GetComponent<DontDestroyObject>());
        Go("Cell", cell);
        Go("Yard", yard);
        Assert.Same(bucket, Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Bucket").gameObject);
    }
}
