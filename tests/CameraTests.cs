/*
 * Drives CameraFollow through the Hall room. It checks a lagging follow that settles on the
 * player, clamping to the CameraConstraint bounds, a dialogue offset, and a shake sine that
 * restarts and is stopped by a StopCameraShake object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The camera follows the player, shifts for dialogues, shakes and keeps to the room.</summary>
public class CameraTests : GameTest
{
    // Entered the wrong way round; OnValidate swaps them: x -20..12, y -10..10; view 5 * 16/9 wide.
    int Hall() => AddRoom("Hall", () =>
    {
        var bounds = new GameObject("Bounds").AddComponent<CameraConstraint>();
        // The corners at ±16 around x -4 give the x range -20..12.
        bounds.transform.position = new Vector3(-4, 0);
        bounds.coordinates = new() { upperLeftCorner = new(16, -10), lowerRightCorner = new(-16, 10) };
    });

    static Vector3 Camera => CameraFollow.Instance.transform.position;
    static void Near(Vector3 expected, float tolerance = 0.01f) => Assert.True(Vector3.Distance(expected, Camera) <= tolerance, $"{Camera}");

    [Fact]
    public void CameraFollowsSmoothlyStaysInTheRoomAndShiftsForDialogues()
    {
        EnterRoom("Hall", Hall());
        Assert.Equal(new Vector3(0, 1, -10), Camera);
        Hold("d", 20);
        // Right after the walk the camera still lags the player; two seconds later it has settled
        // on x 2.
        Assert.InRange(Camera.x, 0.5f, 1.9f);
        EngineHost.RunSeconds(2);
        Assert.Equal(2, Camera.x, 2);

        Hold("d", 40);
        EngineHost.RunSeconds(2);
        // The right bound 12 minus the half-width 5·16/9 ≈ 8.89 holds the camera at x ≈ 3.11.
        Near(new Vector3(12 - 5 * 16 / 9f, 1, -10));

        CameraFollow.Instance.dialogueOffset = new Vector3(-4, 7, 7);
        GameState.Instance.currentState = GameState.State.Dialog;
        EngineHost.RunSeconds(2);
        Near(new Vector3(2, 1, -10));
        Assert.Empty(errors);
    }

    [Fact]
    public void ShakeIsASineRestartedEachTimeAndStoppedByARoomAndBoundsHoldOnlyWhilePlaying()
    {
        EnterRoom("Hall", Hall());
        var camera = CameraFollow.Instance;
        camera.shaking = true;
        EngineHost.RunFrames(12);
        camera.FollowTarget(false);
        // Twelve frames of 0.02 s make 0.24 s, and 0.2·sin(2π·0.24) is the expected x offset.
        Near(new Vector3(0.2f * Mathf.Sin(0.48f * Mathf.PI), 1, -10), 0.001f);
        camera.shaking = false;
        camera.FollowTarget(false);
        camera.shaking = true;
        camera.FollowTarget(false);
        // Switching the shake off and on again restarts the sine at zero.
        Assert.Equal(new Vector3(0, 1, -10), Camera);
        SceneManager.LoadScene(AddRoom("Calm", () => new GameObject().AddComponent<StopCameraShake>()), LoadSceneMode.Additive);
        EngineHost.RunFrames(2);
        Assert.False(camera.shaking);

        Player.transform.position = new Vector3(-30, -30);
        camera.FollowTarget(false);
        // x clamps to -20 + 8.89 ≈ -11.11 and y to -10 + 5 = -5.
        Near(new Vector3(-20 + 5 * 16 / 9f, -5, -10));
        GameState.Instance.currentState = GameState.State.SceneTransition;
        camera.FollowTarget(false);
        // In SceneTransition the bounds are not applied, so the camera sits at the player plus one
        // unit up.
        Assert.Equal(new Vector3(-30, -29, -10), Camera);
    }
}
