/*
 * Walks the example Room's player to its door. It checks the locked prompt and hint, picks up the
 * key to the left, then unlocks, opens and closes the door. A second test shows that an item of
 * another type leaves the door locked.
 */
using UnityEngine;
using Xunit;

/// <summary>Doors, locked doors and keys.</summary>
public class DoorTests : GameTest
{
    [Fact]
    public void LockedDoorOpensOnlyAfterAKeyIsUsedOnIt()
    {
        EnterRoom("Room", 2);
        var door = Find<Door>();
        var collector = Player.GetComponent<Collector>();

        // Holding right for 48 frames reaches the door.
        Hold("d", 48);
        Assert.Equal("[E] This door is locked", door.GetComponent<Interactable>().textMesh.text);
        Hold("e");
        Assert.Equal(door.lockedText, Hint);
        Assert.Equal(door.doorLocked, door.GetComponent<SpriteRenderer>().sprite);

        Hold("a", 18);
        Hold("e");
        // Holding left for 18 frames reaches the key, which E picks up.
        Assert.Equal("Key", collector.carringItem.title);
        Hold("d", 18);
        Assert.Equal("[E] Unlock door", door.GetComponent<Interactable>().textMesh.text);
        Hold("e");
        // The unlock press uses up the key; the next press opens the door and makes its collider a
        // trigger, and the one after closes it.
        Assert.Null(collector.carringItem);
        Assert.Equal("[E] Open door", door.GetComponent<Interactable>().textMesh.text);
        Hold("e");
        Assert.Equal(door.doorOpened, door.GetComponent<SpriteRenderer>().sprite);
        Assert.True(door.GetComponent<BoxCollider2D>().isTrigger);
        Hold("e");
        Assert.Equal(door.doorClosed, door.GetComponent<SpriteRenderer>().sprite);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnItemThatIsNoKeyLeavesTheDoorLockedWithItsOwnHint()
    {
        EnterRoom("Room", 2);
        var door = Find<Door>();
        Player.GetComponent<Collector>().PickUp(GameScenes.CreateItem("Bottle", ItemType.emptyBottle));
        Hold("d", 48);
        Assert.Equal("[E] This door is locked", door.GetComponent<Interactable>().textMesh.text);
        Hold("e");
        // The wrong item gives invalidKeyText and stays carried.
        Assert.Equal(door.invalidKeyText, Hint);
        Assert.Equal("Bottle", Player.GetComponent<Collector>().carringItem.title);
        Assert.Equal(door.doorLocked, door.GetComponent<SpriteRenderer>().sprite);
    }
}
