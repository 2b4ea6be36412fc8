/*
 * Plays the Joints room puzzle from start to end, checks that saved progress is restored on
 * reload, and switches the traps. Build adds the Cabin room first and then Joints, wiring the
 * valve, chair, sink, bottle and Woody together. The first test interacts with each part in turn,
 * and the dialog state the pipe gives Woody frees him, heals him and spawns the key in Cabin. The
 * other tests set the area flags and reload, or drive saw, press and piston directly.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using static HeartTests;

/// <summary>Valve, chair, sink, Woody freed and healed by dialogue, the key, traps.</summary>
public class JointsTests : GameTest
{
    /// <summary>
    /// Area casts the current area state, so it is only valid while a Joints-type room is loaded.
    /// </summary>
    static JointsAreaState Area => (JointsAreaState)GeneralAreaState.CurrentAreaState;
    /// <summary>
    /// Index reads animationIndex from a named part's Animator.
    /// </summary>
    static int Index(string name) => Part<Animator>(name).GetInteger("animationIndex");
    /// <summary>
    /// The items are created per test instance, so each test compares against its own valve, key
    /// and water.
    /// </summary>
    Item valve = GameScenes.CreateItem("Valve", ItemType.Valve), key = GameScenes.CreateItem("Key", ItemType.Key);
    Item water = GameScenes.CreateItem("Water", ItemType.filledBottle);
    /// <summary>
    /// free is the state the pipe gives Woody. Its script changes Changer's state, sets Woody's
    /// animation, triggers Jump and spawns the key through AreaState.
    /// </summary>
    DialogState free = Talk("<<changeState Changer>>\n<<changeAnimation Woody>>\n<<triggerAnimation Woody Jump>>\n<<spawnKey AreaState>>", Talk("<<changeState Changer>>"));
    int joints, cabin;

    void Build()
    {
        // Cabin is built first because Joints stores its build index in area.scene. The key then
        // appears in Cabin at KeySpot, (1, 2).
        cabin = AddRoom("Cabin", () => new GameObject("AreaState").AddComponent<JointsAreaState>());
        joints = AddRoom("Joints", () =>
        {
            var area = new GameObject("AreaState").AddComponent<JointsAreaState>();
            (area.itemContainer, area.woodyDialogItem, area.scene, area.targetPosition) = (GameScenes.ItemContainer, key, new SceneInfo { buildIndex = cabin }, new GameObject("KeySpot"));
            area.targetPosition.transform.position = new Vector3(1, 2);
            var woody = Npc("Woody", -2, Talk("Hic."));
            foreach (var type in new[] { typeof(Animator), typeof(changeAnimation), typeof(WoodySetup) }) woody.gameObject.AddComponent(type);
            new GameObject("Teleporter") { tag = "Teleportation" }.transform.position = new Vector3(-2, 3);
            var machine = new GameObject("Machine", typeof(Animator), typeof(changeAnimation)) { tag = "Machine" };
            machine.AddComponent<MachineSetup>().workingMachineSound = machine.AddComponent<AudioSource>();
            new GameObject("Sign", typeof(Animator), typeof(SetAnimationMachine));
            var pipe = Make<Pipe>("Valve", 2);
            (pipe.woody, pipe.newDialogState, pipe.drippingMachine) = (woody.gameObject, free, pipe.GetComponent<AudioSource>());
            // All three pipe sounds share one AudioSource, so turnValve.isPlaying is true
            // whichever of them plays.
            pipe.turnValve = pipe.titanStandUpSound = pipe.completedRoomSound = pipe.gameObject.AddComponent<AudioSource>();
            // The drip is started so the test can see it stop once the valve turns.
            pipe.drippingMachine.Play();
            woody.onDialogEnd.AddListener(pipe.HintTalkToToni);
            var chair = Make<Chair>("Chair", 4);
            (chair.item, chair.brokenChairSprite) = (valve, new Sprite());
            var sink = Make<Sink>("Sink", 6);
            (sink.filledBottle, sink.fillBottleSound) = (water, sink.GetComponent<AudioSource>());
            Make<Collectable>("Bottle", 8).item = GameScenes.CreateItem("Bottle", ItemType.emptyBottle);
            var changer = new GameObject("Changer").AddComponent<WoodyStateChange>();
            changer.roomSettings = new GameObject("RoomSettings");
            changer.roomSettings.AddComponent<AmbienceController>().settings = ScriptableObject.CreateInstance<AmbienceSettings>();
            (changer.workingSettings, changer.FinalFadeTrigger) = (ScriptableObject.CreateInstance<AmbienceSettings>(), new GameObject("FinalFade"));
            changer.FinalFadeTrigger.AddComponent<BoxCollider2D>().enabled = false;
            (changer.wallDetailsWoodyFree, changer.floorDetailsWoodyFree) = (new GameObject("Wall", typeof(TilemapRenderer)), new GameObject("Floor", typeof(TilemapRenderer)));
            // The wall and floor details start hidden, and freeing Woody enables them.
            Part<Renderer>("Wall").enabled = Part<Renderer>("Floor").enabled = false;
        });
    }

    [Fact]
    public void ValveChairSinkAndWoodysTalksFreeAndHealHimAndSpawnAKey()
    {
        Build();
        EnterRoom("Joints", joints);
        var collector = Player.GetComponent<Collector>();
        var pipe = Find<Pipe>();
        // The first interaction turns the valve. Woody gets the free state, the pipe closes, the
        // valve sound plays, the drip stops, and the machine and sign move to animation index 1.
        Interact("d", 20);
        Assert.Same(free, Part<NPCDialog>("Woody").dialogState);
        Assert.True(Area.machinePipeClosed && pipe.turnValve.isPlaying && !pipe.drippingMachine.isPlaying);
        Assert.Equal((1, 1), (Index("Machine"), Index("Sign")));
        // A second e press at the valve only gives the stuck hint.
        Hold("e");
        Assert.Equal("It seems to be stuck.", Hint);
        // The chair yields the valve. The sink takes the valve and becomes fixed, emptying the
        // hand, and then asks for a bottle.
        Interact("d", 20);
        Assert.Same(valve, collector.carringItem);
        Interact("d", 20);
        Assert.True(Area.fixedSink && !collector.carringItem);
        Hold("e");
        Assert.Equal("I need a bottle.", Hint);
        // The bottle is fetched and brought back to the sink, which fills it; after that the sink
        // reports being full.
        Interact("d", 20);
        Interact("a", 20);
        Assert.Same(water, collector.carringItem);
        Hold("e");
        Assert.Equal("It's already full.", Hint);

        // Talking to Woody with the free state frees him. It enables the wall and floor details,
        // switches the lighting to workingSettings, sets his animation index to 1 and triggers
        // Jump.
        TalkTo("a", 80);
        Assert.True(Area.woodyIsFree && Part<Renderer>("Wall").enabled && Part<Renderer>("Floor").enabled);
        Assert.Same(Find<WoodyStateChange>().workingSettings, Find<PostProcessLighting>().currentSettings);
        Assert.Equal(1, Index("Woody"));
        Assert.True(Part<Animator>("Woody").GetBool("Jump"));
        Hold("e");
        // Continuing the dialogue heals Woody, enables the FinalFade collider and marks Joints as
        // done.
        Hold("enter", 30);
        Assert.True(Area.woodyIsHealed && Part<BoxCollider2D>("FinalFade").enabled);
        Assert.Equal(GameState.Room.Joints, GameState.Instance.roomDone);

        // The spawned key lies in Cabin at KeySpot's position.
        Go("Cabin", cabin);
        var spawned = Find<Collectable>();
        Assert.Same(key, spawned.item);
        Assert.Equal(new Vector3(1, 2), spawned.transform.position);
        Assert.Empty(errors);
    }

    [Fact]
    public void SavedStateSetsAnimationsAndKeepsPartsDoneOnLoad()
    {
        Build();
        EnterRoom("Joints", joints);
        (Area.machinePipeClosed, Area.woodyIsFree, Area.woodyIsHealed, Area.chairBroken, Area.fixedSink) = (true, true, true, true, true);
        // With every flag set, the reloaded room shows animation index 2 and the working machine
        // sound. Woody is moved to the Teleportation-tagged object at (-2, 3), and the broken
        // chair shows its sprite and gives no valve.
        Go("Joints", joints);
        Assert.Equal((2, 2), (Index("Machine"), Index("Woody")));
        Assert.True(Find<MachineSetup>().workingMachineSound.isPlaying);
        Assert.Equal(new Vector3(-2, 3), Named("Woody").transform.position);
        Interact("d", 40);
        Assert.Null(Player.GetComponent<Collector>().carringItem);
        Assert.Same(Find<Chair>().brokenChairSprite, Part<SpriteRenderer>("Chair").sprite);
    }

    [Fact]
    public void TrapsSwitchAndThePistonResetsThePlayerItCatches()
    {
        int pit = AddRoom("Pit", () =>
        {
            new GameObject("AreaState").AddComponent<JointsAreaState>();
            GameScenes.Child(Make<SawTrap>("Saw", -3, 1).gameObject, "Blade");
            GameScenes.Child(new GameObject("Press", typeof(BoxCollider2D)).AddComponent<PressTrap>().gameObject, "Plate");
            var piston = Make<Piston>("Piston", 9);
            // The piston curve is 0 until time 3, rises to 1 by 4, holds until 5 and returns to 0
            // at 6.
            piston.curve = new AnimationCurve(new(0, 0), new(3, 0), new(4, 1), new(5, 1), new(6, 0));
            (piston.dangerousObject, piston.audioSource) = (piston.GetComponent<DangerousObject>(), piston.GetComponent<AudioSource>());
            piston.trigger = Make<TriggerArea>("Ground", 2);
        });
        EnterRoom("Pit", pit);
        var (saw, press, piston) = (Find<SawTrap>(), Find<PressTrap>(), Find<Piston>());
        Assert.Equal(-56, saw.GetComponent<SpriteRenderer>().sortingOrder);
        // Argument 0 switches the blade, the plate and the press collider off, and 1 switches them
        // back on.
        saw.TurnBoxColliderOff(0);
        press.TurnBoxColliderOff(0);
        Assert.False(Named("Blade") || Named("Plate") || press.GetComponent<BoxCollider2D>().enabled);
        saw.TurnBoxColliderOff(1);
        press.TurnBoxColliderOff(1);
        Assert.True(Named("Blade") && Named("Plate") && press.GetComponent<BoxCollider2D>().enabled);

        // The playerPosition stored in game state is where the caught player is put back, as the
        // last position check shows.
        GameState.Instance.playerPosition = new Vector2(-2, 1);
        // Walking right onto the Ground trigger activates the piston. Within 2.5 seconds it is at
        // y 5, two seconds later it is no longer active, and 2.5 seconds after that the player is
        // back at (-2, 1).
        Hold("d", 20);
        EngineHost.RunSeconds(2.5f);
        Assert.True(piston.activated && piston.transform.position.y == 5);
        EngineHost.RunSeconds(2);
        Assert.False(piston.activated);
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(new Vector3(-2, 1), Player.transform.position);
        Assert.Empty(errors);
    }
}
