/*
 * Tests carrying one item at a time. Items are laid as prompted collectables, picked up with e and
 * dropped with q, and Lying finds where each one lies across reloads. The second test drives drops
 * through cutscene state and through Yarn commands run by the Say helper.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One item is carried at a time, dropped, and kept where it was dropped.</summary>
public class ItemTests : GameTest
{
    /// <summary>
    /// Bottle is static, so both tests and Lying compare against the same Item instance.
    /// </summary>
    static readonly Item Bottle = GameScenes.CreateItem("Bottle", ItemType.emptyBottle);
    static Collector Collector => Player.GetComponent<Collector>();
    /// <summary>
    /// Lying returns the loaded Collectables that hold this exact item, which lets the tests count
    /// copies after reloads.
    /// </summary>
    static Collectable[] Lying(Item item) => Object.FindObjectsOfType<Collectable>().Where(c => c.item == item).ToArray();

    /// <summary>
    /// Lay puts a collectable named after the item at (x, 0) and gives it a prompt so the player
    /// can interact with it.
    /// </summary>
    static void Lay(Item item, float x)
    {
        var thing = new GameObject(item.title).AddComponent<Collectable>();
        (thing.transform.position, thing.item) = (new Vector3(x, 0), item);
        GameScenes.Prompt(thing);
    }

    [Fact]
    public void OneItemIsCarriedAndADroppedItemLiesWhereItWasDroppedWhenTheRoomLoadsAgain()
    {
        int store = AddRoom("Store", () =>
        {
            new GameObject("AreaState").AddComponent<MainAreaState>().itemContainer = GameScenes.ItemContainer;
            Lay(GameScenes.Key, 2);
            Lay(Bottle, 4);
        });
        int yard = AddRoom("Yard", () => new GameObject("Tree"));
        EnterRoom("Store", store);
        // Twenty frames right reach the key at x 2, e picks it up, and the inventory shows the
        // Key_ui sprite.
        Hold("d", 20);
        Hold("e");
        Assert.Same(GameScenes.Key, Collector.carringItem);
        Assert.Equal("Key_ui", Collector.inventoryImage.sprite.name);
        // With the key in hand, the bottle at x 4 can't be taken: a hint asks for a drop first,
        // and the key stays carried.
        Hold("d", 20);
        Hold("e");
        Assert.Equal("I'm already carrying an item... I have to drop [Q] this one first.", Hint);
        Assert.Same(GameScenes.Key, Collector.carringItem);

        Go("Store", store);
        Assert.Empty(Lying(GameScenes.Key));
        // Dropping the key after reloading Store empties the hand, hides the inventory image and
        // lays the key at (0, -0.5).
        Hold("q");
        Assert.Null(Collector.carringItem);
        Assert.False(Collector.inventoryImage.enabled);
        Assert.Equal(new Vector3(0, -0.5f), Lying(GameScenes.Key).Single().transform.position);

        // The key isn't found while Yard is loaded. Back in Store it lies where it was dropped, in
        // the Store scene and with its ground sprite, and only one bottle lies there.
        Go("Yard", yard);
        Assert.Empty(Lying(GameScenes.Key));
        Go("Store", store);
        var key = Lying(GameScenes.Key).Single();
        Assert.Equal(new Vector3(0, -0.5f), key.transform.position);
        Assert.Equal("Store", key.gameObject.scene.name);
        Assert.Equal("Key_ground", key.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Single(Lying(Bottle));
        Assert.Empty(errors);
    }

    /// <summary>
    /// Say clears the runner, loads a one-node Start script holding the command, starts it and lets
    /// three frames pass so the command takes effect.
    /// </summary>
    static void Say(string command)
    {
        var runner = Find<Yarn.Unity.DialogueRunner>();
        runner.Clear();
        runner.AddScript(new TextAsset("title: Start\n---\n" + command + "\n==="));
        runner.StartDialogue("Start");
        EngineHost.RunFrames(3);
    }

    [Fact]
    public void DropKeyIsIgnoredInCutscenesWhichHideTheImageButDialogueCommandsForceDrops()
    {
        EnterRoom("Shop", AddRoom("Shop", () =>
        {
            new GameObject("AreaState").AddComponent<MainAreaState>().itemContainer = GameScenes.ItemContainer;
            new GameObject("Hider").AddComponent<HideItem>().itemImage = Find<Collector>().inventoryImage;
        }));
        // With only the key listed as a key item and nothing carried, Give returns null.
        Collector.keyItems = new[] { GameScenes.Key };
        Assert.Null(Collector.Give());
        Collector.PickUp(Bottle);
        // In a cutscene q drops nothing and HideItem hides the inventory image. One frame back in
        // Playing brings the image back.
        GameState.Instance.currentState = GameState.State.Cutscene;
        Hold("q");
        Assert.Same(Bottle, Collector.carringItem);
        Assert.False(Collector.inventoryImage.enabled);
        GameState.Instance.currentState = GameState.State.Playing;
        EngineHost.Frame();
        Assert.True(Collector.inventoryImage.enabled);

        GameState.Instance.currentState = GameState.State.Dialog;
        // giveKeyItem with index 0 swaps the carried bottle for the key and lays the bottle down;
        // dropItem then lays the key.
        Say("<<giveKeyItem Player 0>>");
        Assert.Same(GameScenes.Key, Collector.carringItem);
        Assert.Single(Lying(Bottle));
        Say("<<dropItem Player>>");
        Assert.Null(Collector.carringItem);
        Assert.Single(Lying(GameScenes.Key));
        Assert.Empty(errors);
    }
}
