/*
 * These tests check room parts whose open or used state has to outlive a reload, plus the heart
 * exit and the lungs safety switch. Room builds a scene whose area-state object is created before
 * the parts, and Put places each part on the y = 0 line. Each test enters a room, walks with Hold
 * on "d" or "a", and presses "e" to use a part. It then checks the prompt text, the collider's
 * trigger flag and the area-state flags, and uses Go to reload the room and confirm the state
 * survives.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Saved doors, grate, lever, slot; the heart exit and the safety switch in the lungs finale.</summary>
public class RoomPartsTests : GameTest
{
    /// <summary>
    /// Creates an object named after T that already has a BoxCollider2D and an Interactable, sets
    /// it at (x, 0), and adds T. The new component goes to GameScenes.Prompt before it is returned.
    /// </summary>
    internal static T Put<T>(float x) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(BoxCollider2D), typeof(Interactable));
        go.transform.position = new Vector3(x, 0);
        GameScenes.Prompt(go.AddComponent<T>());
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The area state is added before build runs, so parts built in the callback share a scene with
    /// their TArea. The returned number is what EnterRoom and Go take together with the name.
    /// </summary>
    int Room<TArea>(string name, Action build) where TArea : GeneralAreaState =>
        AddRoom(name, () => { new GameObject("AreaState").AddComponent<TArea>(); build(); });

    /// <summary>
    /// A fade to the given scene and index that puts the player at the origin and resumes in
    /// Playing.
    /// </summary>
    internal static SceneTransitionInfo To(string scene, int index) => GameScenes.FadeTo(scene, index, Vector2.zero, GameState.State.Playing);
    static string Prompt<T>() where T : Component => Find<T>().GetComponent<Interactable>().textMesh.text;
    /// <summary>
    /// A trigger collider no longer blocks movement in Unity, so isTrigger being true means the
    /// door or grate is open.
    /// </summary>
    static bool Open<T>() where T : Component => Find<T>().GetComponent<BoxCollider2D>().isTrigger;

    [Fact]
    public void KeyDoorAndGrateStayOpenWhenTheirRoomsLoadAgain()
    {
        // The door starts Locked at x = 3, so it only reads as open after a reload if the unlock
        // was saved in JointsAreaState.
        int joints = Room<JointsAreaState>("Joints", () => Put<SaveDoorState>(3).initialState = DoorState.Locked);
        int lungs = Room<LungsAreaState>("Lungs", () => Put<GrateSave>(1).initialState = DoorState.Locked);
        EnterRoom("Joints", joints);
        var collector = Player.GetComponent<Collector>();
        collector.PickUp(GameScenes.Key);
        Hold("d", 20);
        Assert.Equal("[E] Unlock door", Prompt<SaveDoorState>());
        // Using the key empties the hand, switches the prompt to opening and sets keyDoorUnlocked.
        Hold("e");
        Assert.Null(collector.carringItem);
        Assert.Equal("[E] Open door", Prompt<SaveDoorState>());
        Assert.True(((JointsAreaState)GeneralAreaState.CurrentAreaState).keyDoorUnlocked);
        // After the reload the door is open even though initialState is still Locked.
        Go("Joints", joints);
        Assert.True(Open<SaveDoorState>());

        Go("Lungs", lungs);
        collector.PickUp(GameScenes.Key);
        // Unlike the door, a single press with a key opens the grate.
        Hold("e");
        Assert.True(Open<GrateSave>());
        Assert.Null(collector.carringItem);
        Assert.True(LungsAreaState.Instance.grateOpened);
        // The player walks away and back so the grate's hint would show again if it were still
        // usable.
        Hold("a", 20);
        Hold("d", 20);
        Assert.False(Find<GrateSave>().GetComponent<Interactable>().hint.activeSelf);
        Go("Lungs", lungs);
        Assert.True(Open<GrateSave>());
        Assert.Empty(errors);
    }

    [Fact]
    public void LeverTogglesItsStickAndASlotTakesOnlyItsTypeAndGivesItBack()
    {
        // The lever is placed at x = 1 with its Stick child, and the slot at x = -1 on the other
        // side of the player.
        int hall = Room<MainAreaState>("Hall", () =>
        {
            var lever = Put<Lever>(1);
            lever.stick = GameScenes.Child(lever.gameObject, "Stick");
            Put<Slot>(-1);
        });
        EnterRoom("Hall", hall);
        Assert.Equal("[E] off", Prompt<Lever>());
        // The first press moves the stick from x = 1 to 0.6, and the second press returns it to 1.
        Hold("e");
        Assert.Equal(0.6f, Find<Lever>().stick.transform.position.x, 4);
        Assert.Equal("[E] on", Prompt<Lever>());
        Hold("e");
        Assert.Equal(1, Find<Lever>().stick.transform.position.x, 4);

        var collector = Player.GetComponent<Collector>();
        var odd = GameScenes.CreateItem("Gear", ItemType.Valve);
        // The item gets a slot type the slot refuses, so the press below leaves the same item in
        // hand.
        odd.slotType = (SlotType)1;
        collector.PickUp(odd);
        Hold("a", 20);
        Assert.Equal("[E] Insert Gear", Prompt<Slot>());
        Hold("e");
        Assert.Same(odd, collector.carringItem);
        collector.Give();
        collector.PickUp(GameScenes.Key);
        // The key is accepted: the hand empties and the prompt offers it back, and the next press
        // returns the same instance.
        Hold("e");
        Assert.Equal("[E] Take Key", Prompt<Slot>());
        Assert.Null(collector.carringItem);
        Hold("e");
        Assert.Same(GameScenes.Key, collector.carringItem);
    }

    [Fact]
    public void HeartExitWaitsUntilDoneAndTheSafetySwitchEndsTheLungsFinaleShake()
    {
        int yard = AddRoom("Yard", () =>
        {
            // Yard is the lungs room already at the Finale beat, with a safety switch that fades
            // to "Room" at index 2.
            new GameObject("AreaState").AddComponent<LungsAreaState>().currentStoryBeat = LungsAreaState.StoryBeat.Finale;
            Put<SafetySwitch>(1).info = To("Room", 2);
        });
        int heart = Room<HeartAreaState>("Heart", () => Put<Exit>(1).info = To("Yard", yard));
        EnterRoom("Heart", heart);
        // Pressing the exit before the heart's state is Done only shows a hint and does not start
        // a transition.
        Hold("e");
        Assert.Equal("I'm not done yet.", Hint);
        Assert.Equal(GameState.State.Playing, GameState.Instance.currentState);

        var area = (HeartAreaState)GeneralAreaState.CurrentAreaState;
        area.AreaState = HeartAreaState.State.Done;
        Hold("e");
        EngineHost.RunSeconds(2.5f);
        Assert.Equal("Yard", SceneManager.GetActiveScene().name);

        var camera = CameraFollow.Instance;
        Assert.True(camera.shaking);
        // The switch removes LungsAreaState, sets finalRoomOpen and leaves for "Room". After
        // arrival the camera stops shaking and holds still for 10 frames, within Near3's
        // tolerance.
        Hold("e");
        Assert.False(Find<LungsAreaState>());
        Assert.True(GameState.Instance.finalRoomOpen);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
        var still = camera.transform.position;
        EngineHost.RunFrames(10);
        Assert.False(camera.shaking);
        Assert.Equal(still, camera.transform.position, new Near3());
        Assert.Empty(errors);
    }
}
