/*
 * Tests the brain level's puzzle rooms and hub. Each room is built from PartsTest helpers and gets
 * a BrainAreaState first; the test enters it, holds keys and checks doors, sounds, hints, sprites
 * and camera shake. Entrance builds four locked doors and gives them to its EntranceRoomHandler in
 * water, gyro, final, Toni order; the tests go back there to see which door a solved puzzle
 * opened.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

/// <summary>The brain rooms and the hub.</summary>
public class BrainTests : PartsTest
{
    /// <summary>
    /// For example, Items("R") gives key items R1, R2 and R3, in that order.
    /// </summary>
    static Item[] Items(string name) => new[] { 1, 2, 3 }.Select(i => GameScenes.CreateItem(name + i, ItemType.Key)).ToArray();
    Door[] doors;
    static CameraFollow Cam => CameraFollow.Instance;

    /// <summary>Door states: o opened, c closed, l locked.</summary>
    string Doors => string.Concat(doors.Select(d => d.GetDialogSuffix(null) switch { "Close door" => 'o', "Open door" => 'c', _ => 'l' }));

    /// <summary>
    /// Each call replaces the doors field, so Doors always reads the doors of the room that last
    /// called Locked.
    /// </summary>
    Door[] Locked(int n) => doors = Enumerable.Range(0, n).Select(i =>
    {
        var d = Put<Door>("Door" + i, 40);
        d.initialState = DoorState.Locked;
        return d;
    }).ToArray();

    int Room(string name, System.Action build) => AddRoom(name, () => { Add<BrainAreaState>("AreaState", 0); build(); });

    int Entrance() => Room("Entrance", () =>
    {
        // The tuple's elements are evaluated left to right, so Locked(4) fills doors before
        // doors[1] to doors[3] are read.
        var h = Add<EntranceRoomHandler>("Doors", 9);
        (h.WaterDoor, h.GyroDoor, h.FinalDoor, h.ToniDoor) = (Locked(4)[0], doors[1], doors[2], doors[3]);
    });

    [Fact]
    public void ReelsSolveThePumpAndOpenTheGyroRoom()
    {
        MainSlot pump = null;
        int entrance = Entrance();
        int room = Room("Pump", () =>
        {
            pump = Add<MainSlot>("Pump", 9);
            (pump.waterpumpAnim, pump.correctDing, pump.hint) = (pump.gameObject.AddComponent<Animator>(), Snd(pump), "Fixed");
            pump.waterPumpSound = pump.waterOutsideSound = pump.cryingToni = pump.selectionSound = Snd(At("Noise", 9).transform);
            (pump.monologueTrigger, pump.cutsceneTrigger) = (At("Monologue", 9), Off("Cutscene"));
            // The reels sit at x 0.5, 2.5 and 4.5 with neededInt 1 + i % 2, that is 1, 2 and 1.
            for (int i = 0; i < 3; i++)
            {
                var reel = Put<SlotMachine>("Reel", 0.5f + 2 * i);
                (reel.sprites, reel.thisSlot, reel.neededInt, reel.ms) = (Sprites(3), i, 1 + i % 2, pump);
            }
        });
        EnterRoom("Entrance", entrance);
        // The water door was built locked but is expected to be open when the entrance first
        // loads.
        Assert.Equal("olll", Doors);

        Go(room);
        // The counts passed to E (1, 2, 1), with a hold of d between them, match the reels'
        // neededInt values.
        E();
        Hold("d", 20);
        E(2);
        Hold("d", 20);
        E();
        Assert.True(pump.waterpumpAnim.GetBool("PuzzleSolved"));
        Assert.True(pump.correctDing.isPlaying && !pump.cryingToni.isPlaying && !Cam.shaking);
        Assert.True(pump.cutsceneTrigger.activeSelf && !pump.monologueTrigger.activeSelf);
        Assert.Equal("Fixed", Hint);
        E();
        Assert.Equal("s1", SpriteOf(Object.FindObjectsOfType<SlotMachine>()[2]));

        Go(entrance);
        // Once the pump is solved, the water door is expected to be locked and the gyro door open.
        Assert.Equal("loll", Doors);
        Assert.Empty(errors);
    }

    [Fact]
    public void RingsInOrderOpenTheFinalRoom()
    {
        var rings = Items("R");
        Gyroscope g = null;
        int entrance = Entrance();
        int room = Room("Gyro", () =>
        {
            g = Put<Gyroscope>("Gyroscope", 0.5f);
            (g.ringOrder, g.gyroSpr, g.upperGyroSpr, g.hint, g.finalHint) = (rings.ToList(), Sprites(3), Sprites(3), "Wrong", "Done");
            g.upperSpriteObject = Add<SpriteRenderer>("Upper", 0).gameObject;
            (g.sceneTransitionTrigger, g.correctSound, g.machineSpinning) = (Off("ToFinal"), Snd(g), Snd(g));
        });
        EnterRoom("Gyro", room);
        var hands = Player.GetComponent<Collector>();
        E();
        // With no ring held, the hint is the gyroscope's noItemHint. R1 is first in ringOrder, so
        // it gives "It fits.". R3 is out of order, so it gives "Wrong" and stays in the player's
        // hands.
        Assert.Equal(g.noItemHint, Hint);
        hands.PickUp(rings[0]);
        E();
        Assert.Equal("It fits.", Hint);
        hands.PickUp(rings[2]);
        E();
        Assert.Equal("Wrong", Hint);
        Assert.Same(rings[2], hands.Give());

        Go(room);
        Assert.Equal("s0", SpriteOf(g));
        // After the reload, R2 and then R3 complete the order, so the R1 placed before the reload
        // still counts.
        hands.PickUp(rings[1]);
        E();
        Assert.False(g.sceneTransitionTrigger.activeSelf);
        hands.PickUp(rings[2]);
        E();
        Assert.Equal("s2", SpriteOf(g.upperSpriteObject.transform));
        Assert.Equal("Done", Hint);
        Assert.True(g.sceneTransitionTrigger.activeSelf && g.machineSpinning.isPlaying && GameState.Instance.finalRoomOpen);
        Find<Monologue>().Hide();
        // Offering R1 again after completion is expected to leave the "Done" hint.
        hands.PickUp(rings[0]);
        E();
        Assert.Equal("Done", Hint);

        Go(entrance);
        // With the final room open, only the final door is expected open and the water door
        // locked.
        Assert.Equal("llol", Doors);
    }

    [Fact]
    public void FusesThenCircuitEndTheLevel()
    {
        var fuses = Items("F");
        var red = ScriptableObject.CreateInstance<AmbienceSettings>();
        MainPuzzle main = null;
        int room = Room("Fuses", () =>
        {
            main = Add<MainPuzzle>("Main", 30);
            (main.challengeDoor, main.correctDing, main.alarmAudio, main.crashingTitan) = (Locked(2)[0], Snd(main), Snd(main), Snd(doors[0]));
            (main.finalTrigger, main.redAmbienceSetting, main.endeGeschafft) = (Off("Final"), red, new[] { "A", "B", "C" });
            main.ambienceContr = main.gameObject.AddComponent<AmbienceController>();
            main.ambienceContr.settings = PostProcessLighting.Instance.currentSettings;
            for (int i = 0; i < 3; i++)
            {
                var box = Put<Sicherungskasten>("Box", 0.5f + 2 * i);
                (box.neededItem, box.thisSicherheitskasten, box.mainPuzzle, box.wrongItem) = (fuses[i], i + 1, main, "Wrong");
                (box.lightSource, box.doorToEntrance) = (Off("Light"), doors[1]);
                // Only the first two boxes get a puzzle piece, at x 6.5 and 8.5, each with four
                // directions.
                if (i == 2) continue;
                var piece = Put<GeneralPuzzle>("Piece", 6.5f + 2 * i);
                (piece.sprites, piece.directionAmount, piece.mainPuzzle) = (Sprites(4), 4, main);
                main.allPuzzles.Add(piece);
                Snd(piece);
            }
        });
        EnterRoom("Fuses", room);
        var hands = Player.GetComponent<Collector>();
        hands.PickUp(fuses[1]);
        E();
        // The box at 0.5 wants F1, so holding F2 there gives the box's wrongItem hint.
        Assert.Equal("Wrong", Hint);
        Hold("d", 20);
        E();
        hands.PickUp(fuses[0]);
        Hold("a", 20);
        E();
        // After the first two fuses, doors[0] (the challenge door) is expected open and doors[1]
        // (the door to the entrance) still locked. The pieces still refuse Execute.
        Assert.Equal("ol", Doors);
        Assert.False(main.allPuzzles[0].Execute(Player));
        hands.PickUp(fuses[2]);
        Hold("d", 40);
        E();
        // The third fuse sets off the alarm and camera shake and switches the lighting to the red
        // settings.
        Assert.True(main.alarmAudio.isPlaying && Cam.shaking);
        Assert.Same(red, PostProcessLighting.Instance.currentSettings);
        Hold("d", 20);
        E(); E();
        Hold("d", 20);
        E();
        Assert.NotEqual("A", Hint);
        Hold("a", 20);
        E(); E(); E();
        Assert.Equal("A", Hint);
        Assert.False(main.allPuzzles[0].Execute(Player));
        // "A" shows once the pieces are right, "B" 0.5 s later with the crashing sound, and "C" at
        // 3 s, when the final trigger is on.
        RunSeconds(0.5f);
        Assert.Equal("B", Hint);
        Assert.True(main.crashingTitan.isPlaying && !main.finalTrigger.activeSelf);
        RunSeconds(2.5f);
        Assert.Equal("C", Hint);
        Assert.True(main.finalTrigger.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void PanelsAndPuzzlesEndTheFirstLevel()
    {
        MainPanel main = null;
        int room = Room("Panels", () =>
        {
            main = Put<MainPanel>("Main", 30);
            (main.panelScore, main.crossSprites, main.hint, main.correctSound, main.titanDying) = (2, Sprites(2), "Out", Snd(main), Snd(main));
            (main.floorPipes, main.sceneTransitioner) = (new[] { Off("Pipe1"), Off("Pipe2") }, Off("Exit"));
            var panel = Put<FirstPanel>("Panel", 0.5f);
            (panel.maxScore, panel.consoleSprites, panel.mp, panel.spriteToActivate, panel.interactSound) = (2, Sprites(2), main, 1, Snd(panel));
            panel.lights.AddRange(new[] { Off("L1"), Off("L2") });
            var spm = Add<SimplePuzzleManager>("Pieces", 30);
            (spm.mp, spm.spriteToActivate) = (main, 2);
            foreach (var x in new[] { 2.5f, 4.5f })
            {
                var piece = Put<SimplePuzzle>("Piece", x);
                (piece.sprites, piece.spm, piece.puzzleSound) = (Sprites(2), spm, Snd(piece));
                spm.allPuzzles.Add(piece);
            }
        });
        EnterRoom("Panels", room);
        E(3);
        // GameObject.Find returns only active objects, so these asserts check that L2 and Pipe1
        // were switched on.
        Assert.True(GameObject.Find("L2") && GameObject.Find("Pipe1"));
        Assert.Equal(5, Cam.shakeFrequency);
        Hold("d", 20);
        E(2);
        Hold("d", 20);
        E();
        Assert.False(GameObject.Find("Pipe2"));
        Hold("a", 20);
        E(2);
        // Pipe2 turns on and titanDying plays only once both pieces are set.
        Assert.True(GameObject.Find("Pipe2") && main.titanDying.isPlaying);
        Assert.Equal(1, Find<SimplePuzzle>().currentDirection);

        // After 0.7 s the hint is "Out" and the shake frequency is 20. The shaking is expected to
        // stop by 4.1 s in all.
        RunSeconds(0.7f);
        Assert.Equal("Out", Hint);
        Assert.True(main.sceneTransitioner.activeSelf && Cam.shaking);
        Assert.Equal(20, Cam.shakeFrequency);
        RunSeconds(3.4f);
        Assert.False(Cam.shaking);
        Assert.Empty(errors);
    }

    [Fact]
    public void HubDoorsFollowRoomsDone()
    {
        int room = AddRoom("Hub", () =>
        {
            var hub = Add<MainRoomManager>("Hub", 30);
            (hub.HeartDoor, hub.JointDoor, hub.LungDoor) = (Locked(3)[0], doors[1], doors[2]);
            (hub.jointSpriteRenderer, hub.lungSpriteRenderer) = (Off("JointArt"), Off("LungArt"));
            Put<FinalRoomPress3Times>("Press", 0.5f).maxScore = 3;
        });
        EnterRoom("Hub", room);
        // At first only the heart door is expected unlocked; after E(4) the press score reads 3,
        // equal to its maxScore.
        Assert.Equal("cll", Doors);
        E(4);
        Assert.Equal(3, Find<FinalRoomPress3Times>().currentScore);

        // Each finished room moves the one unlocked door along the order heart, joint, lung, and
        // it switches on that door's art.
        GameState.Instance.roomDone = GameState.Room.Heart;
        Go(room);
        Assert.Equal("lcl", Doors);
        Assert.True(GameObject.Find("JointArt") && !GameObject.Find("LungArt"));

        GameState.Instance.roomDone = GameState.Room.Joints;
        Go(room);
        Assert.Equal("llc", Doors);
        Assert.True(GameObject.Find("LungArt"));
    }
}
