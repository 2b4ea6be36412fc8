/*
 * Checks the timed hint text and the background sized to that text. The first test walks the
 * player into a trigger area with a two-second hint and then presses e at a note, so the hint
 * timers run in real seconds. The second test builds a scaled background with a text child, then
 * checks its x scale after the text bounds change and after the text changes.
 */
using UnityEngine;
using Xunit;

/// <summary>Timed hints from areas and things, on a background sized to the text.</summary>
public class HintTests : GameTest
{
    [Fact]
    public void HintsFromAreasAndThingsExpireAndANewHintRestartsTheTimer()
    {
        EnterRoom("Cave", AddRoom("Cave", () =>
        {
            var area = new GameObject("Draft").AddComponent<TriggerArea>();
            area.transform.position = new Vector3(2, 0);
            var cold = area.gameObject.AddComponent<ShowMonologue>();
            (cold.hint, cold.hintTime, area.actingComponent) = ("It is cold", 2, cold);
            RoomPartsTests.Put<ShowMonologue>(-2).hint = "A note";
        }));
        // Twenty frames of d carry the player onto the Draft area at x 2, whose hint lasts its
        // hintTime of 2 seconds.
        Hold("d", 20);
        Assert.Equal("It is cold", Hint);
        EngineHost.RunSeconds(2);
        Assert.Null(Hint);

        // Forty frames left bring the player to the note at -2, and e shows its hint.
        Hold("a", 40);
        Hold("e");
        Assert.Equal("A note", Hint);
        // A second e press restarts the timer, so the note is still shown four seconds after the
        // first press and gone one second later.
        EngineHost.RunSeconds(2);
        Hold("e");
        EngineHost.RunSeconds(2);
        Assert.Equal("A note", Hint);
        EngineHost.RunSeconds(1);
        Assert.Null(Hint);
        Assert.Empty(errors);
    }

    [Fact]
    public void BackgroundWidthFollowsTheTextBoundsWhenTheTextChanges()
    {
        EnterRoom("Cave", AddRoom("Cave", () =>
        {
            var bubble = new GameObject("Bubble", typeof(SpriteRenderer)).AddComponent<HintBackground>();
            bubble.transform.localScale = new Vector3(1, 2, 1);
            bubble.textMesh = GameScenes.Child(bubble.gameObject, "Text").AddComponent<TextMesh>();
            bubble.textRenderer = bubble.textMesh.gameObject.AddComponent<MeshRenderer>();
            bubble.textRenderer.bounds = new Bounds(Vector3.zero, new Vector3(3, 1));
        }));
        var bubble = Find<HintBackground>();
        // The starting bounds of width 3 give an x scale of 50, and y and z keep their scale of 2
        // and 1.
        Assert.Equal(new Vector3(50, 2, 1), bubble.transform.localScale);
        bubble.textRenderer.bounds = new Bounds(Vector3.zero, Vector3.one);
        EngineHost.Frame();
        // Changing only the renderer bounds leaves the scale at 50; the width is recomputed only
        // after the text changes, here to 18.
        Assert.Equal(50, bubble.transform.localScale.x);
        bubble.textMesh.text = "Hi";
        EngineHost.Frame();
        Assert.Equal(18, bubble.transform.localScale.x);
    }
}
