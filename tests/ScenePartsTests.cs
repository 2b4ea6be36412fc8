/*
 * These tests check small scene components that Yarn dialogue commands trigger, plus parts that
 * run by themselves. Says builds the command script, Npc places the talker, and Add<T> creates a
 * named object carrying T. A single E() press runs the whole script, and the test then checks
 * sprites and positions. The second test counts frames on the cow's HeadIsUp flag and checks what
 * the grid, tilemaps and cursor parts do once enabled.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.EngineHost;

/// <summary>Small scene parts.</summary>
public class ScenePartsTests : PartsTest
{
    [Fact]
    public void YarnCommandsChangePicturesAndSpritesTeleportAndPush()
    {
        var say = Says("<<changePicture Picture door>>\n<<changePicture Picture nope>>\n<<changeNPCSprite Painter>>\n<<teleport Statue>>\n<<push Crate 2>>");
        int room = AddRoom("Gallery", () =>
        {
            Add<MainAreaState>("AreaState", 0);
            // After changeNPCSprite runs, the NPC's sprite name is "smiling".
            Npc("Painter", 1, say).gameObject.AddComponent<changeNPCSprite>().newSprite = new Sprite { name = "smiling" };
            var picture = Add<Image>("Picture", 9).gameObject;
            picture.AddComponent<SpriteRenderer>();
            // Against these names, "changePicture Picture door" shows door_2 on both the
            // SpriteRenderer and the Image. The unknown "nope" leaves that picture and logs no
            // error.
            picture.AddComponent<changePicture>().pictures = System.Array.ConvertAll(new[] { "wall_1", "door_2", "door" }, n => new Sprite { name = n });
            Add<teleportNPC>("Statue", 9).teleportToPosition = At("Plinth", 4, 4).transform;
            Add<Push>("Crate", 9);
        });
        EnterRoom("Gallery", room);
        E();
        var pic = Find<changePicture>();
        Assert.Equal("door_2", SpriteOf(pic));
        Assert.Equal("door_2", pic.GetComponent<Image>().sprite.name);
        Assert.Equal("smiling", SpriteOf(Find<NPCDialog>()));
        Assert.Equal(new Vector3(4, 4), GameObject.Find("Statue").transform.position);
        // The crate is created at 9 and ends at (7, 0) after "push Crate 2".
        Assert.Equal(new Vector3(7, 0), GameObject.Find("Crate").transform.position);
        Assert.Empty(errors);
    }

    [Fact]
    public void CowNodsAfterRandomWaitsGridLayersMoveOnceCursorHides()
    {
        CowScript cow = null;
        GridLayerMover grid = null;
        int room = AddRoom("Farm", () =>
        {
            cow = Add<Animator>("Cow", 9).gameObject.AddComponent<CowScript>();
            (cow.cowUpTime, cow.cowDownTime, cow.timeDownRange) = (0.5f, 1, 0.5f);
            grid = Add<GridLayerMover>("Grid", 0);
            for (int i = 0; i < 2; i++)
                Add<TilemapRenderer>("Tilemap", 0).sortingOrder = 5 * i;
            // Parenting both tilemaps to the grid is what lets GetComponentsInChildren find them
            // below.
            foreach (var t in Object.FindObjectsOfType<TilemapRenderer>()) t.transform.SetParent(grid.transform);
            Add<HideCursor>("Cursor", 0);
        });
        EnterRoom("Farm", room);
        var head = cow.GetComponent<Animator>();
        // Counts frames until HeadIsUp equals up, and returns 0 if it already does.
        int Until(bool up) { int n = 0; for (; head.GetBool("HeadIsUp") != up; n++) Frame(); return n; }
        // These two calls step to the start of a fresh up phase so the next count covers a whole
        // phase.
        Until(false);
        Until(true);
        Assert.InRange(Until(false), 24, 26);
        Frame();
        float wait = cow.currentTime;
        Assert.InRange(wait, 0.5f, 1.5f);
        // The measured down time in frames, plus the frame stepped above, times 0.02 should match
        // the wait the cow drew.
        Assert.Equal(wait, (Until(true) + 1) * 0.02f, 0.05f);

        grid.enabled = true;
        // Enabling the grid shifts the sorting orders 0 and 5 by -100 to give -100 and -95, and
        // the mover then turns itself off.
        Assert.Equal(new[] { -100, -95 }, System.Array.ConvertAll(grid.GetComponentsInChildren<TilemapRenderer>(), t => t.sortingOrder));
        Assert.False(grid.enabled);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }
}
