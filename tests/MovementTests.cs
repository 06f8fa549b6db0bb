/*
 * Measures walking, looking, jumping, camera mode and animator state by holding inputs over
 * counted frames and reading positions and angles. Pace is the shared measure: it holds the given
 * keys and the forward axis and waits 60 frames to reach speed. It then takes the distance over
 * the next 60 frames, releases everything and waits 60 more so the next call starts from rest.
 * Each pace is compared as a ratio of the plain walking pace.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    /// <summary>How far the player goes in one second once it has reached its pace.</summary>
    float Pace(params string[] held)
    {
        // Modifier keys go down before the forward axis, so the pace is reached with them already
        // in effect.
        foreach (var key in held) Run("hold " + key);
        Run("axis Vertical 1", "frames 60");
        var from = Me.transform.position;
        Run("frames 60");
        float distance = (Me.transform.position - from).magnitude;
        foreach (var key in held) Run("release " + key);
        // Sixty frames with everything released let the player stop before the next measurement
        // begins.
        Run("axis Vertical 0", "frames 60");
        return distance;
    }

    [Fact]
    public void WalkingCrouchingAndSprintingSetThePace()
    {
        StartMatch();
        // F picks up a gun, so the first pace is taken with a gun, and G drops it before the
        // walking pace.
        Run("press F", "frames 2");
        float withGun = Pace();
        Run("press G", "frames 2");
        float walk = Pace();
        // Walking covers about 3 units a second. A gun makes it 0.7 of that (about 2.1), crouching
        // halves it to 1.5, and sprinting doubles it to 6.
        Assert.Equal(3f, walk, 1);
        Assert.Equal(walk * 0.7f, withGun, 1);
        Assert.Equal(walk / 2, Pace("LeftControl"), 1);
        Assert.Equal(walk * 2, Pace("LeftShift"), 1);
        // The walking never lifts the player off the ground at height 0.
        Assert.Equal(0f, Me.transform.position.y, 2);
        NoErrors();
    }

    [Fact]
    public void TheMouseTurnsTheBodyAndPitchesTheCameraNoFurtherThan85()
    {
        StartMatch();
        // 3 degrees a physics step: 36 frames hold 30 steps.
        Run("axis Mouse X 1", "frames 36", "axis Mouse X 0", "frames 2");
        // Thirty steps of 3 degrees turn the body 90 degrees.
        Assert.Equal(90f, Me.transform.eulerAngles.y, 1);
        var pitch = Me.GetComponent<playerMoter>().cam.transform.parent;
        // Looking up stops at 275, which is -85 written as an unsigned angle, and looking down
        // stops at 85.
        Run("axis Mouse Y 10", "frames 120", "axis Mouse Y 0");
        Assert.Equal(275f, pitch.localEulerAngles.x, 1);
        Run("axis Mouse Y -10", "frames 240", "axis Mouse Y 0");
        Assert.Equal(85f, pitch.localEulerAngles.x, 1);
        NoErrors();
    }

    [Fact]
    public void AJumpLeavesTheGroundAndLands()
    {
        StartMatch();
        var controller = Me.GetComponent<playerController>();
        Run("frames 5");
        // GetIsJump is false while standing and true 20 frames after a jump.
        Assert.False(controller.GetIsJump());
        Run("press Jump", "frames 20");
        Assert.True(Me.transform.position.y > 1f);
        Assert.True(controller.GetIsJump());
        // In the air the jump does not start again.
        Run("press Jump", "frames 60");
        // Sixty more frames bring the player back to height 0 with the jump flag cleared.
        Assert.Equal(0f, Me.transform.position.y, 2);
        Assert.False(controller.GetIsJump());
        NoErrors();
    }

    [Fact]
    public void LSwitchesToThirdPersonAndBackKeepingThePitch()
    {
        StartMatch();
        var motor = Me.GetComponent<playerMoter>();
        var boom = motor.cam.transform.parent.parent;
        // A short look sets a pitch that third person must carry over to the boom's parent and
        // hand back on return.
        Run("axis Mouse Y -5", "frames 2", "axis Mouse Y 0", "frames 1");
        float pitch = motor.cam.transform.parent.localEulerAngles.x;
        Run("press L", "frames 30");
        Assert.True(motor.isThirdPerson);
        // In third person the boom pulls back to z -2, and back in first person it returns to 0.1.
        Assert.Equal(-2f, boom.localPosition.z, 1);
        Assert.Equal(pitch, boom.parent.localEulerAngles.x, 1);
        Run("press L", "frames 30");
        Assert.False(motor.isThirdPerson);
        Assert.Equal(0.1f, boom.localPosition.z, 2);
        Assert.Equal(pitch, motor.cam.transform.parent.localEulerAngles.x, 1);
        NoErrors();
    }

    [Fact]
    public void TheMinimapRigFollowsThePlayer()
    {
        StartMatch();
        Run("axis Horizontal 1", "frames 60");
        var rig = gameManager.instance.GetMiniMapCamera().transform.parent.position;
        // After a sideways move, the rig sits 22 units straight above the player.
        Assert.Equal(Me.transform.position + new Vector3(0, 22, 0), rig);
        NoErrors();
    }

    [Fact]
    public void TheModelsAnimatorFollowsInputAndState()
    {
        StartMatch();
        var animator = Me.transform.GetChild(0).GetChild(0).GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("notGun"));
        Run("press F", "frames 2");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("hasGun"));
        Run("axis Horizontal -1", "hold LeftShift", "frames 60");
        // Sprinting while strafing left drives inputdrive close to 2 and xdrive close to -2 within
        // 60 frames.
        Assert.InRange(animator.GetFloat("inputdrive"), 1.8f, 2f);
        Assert.InRange(animator.GetFloat("xdrive"), -2f, -1.8f);
        Run("release LeftShift", "axis Horizontal 0", "hold LeftControl", "frames 20");
        // Crouching sets the Down trigger and brings layer 2 to full weight, and releasing the key
        // returns the weight to 0.
        Assert.True(animator.IsTriggerSet("Down"));
        Assert.Equal(1f, animator.GetLayerWeight(2), 3);
        Run("release LeftControl", "frames 20");
        Assert.Equal(0f, animator.GetLayerWeight(2), 3);
        Run("press Jump", "frames 10");
        // A jump brings layer 4 to full weight and sets the Jump trigger.
        Assert.Equal(1f, animator.GetLayerWeight(4), 3);
        Assert.True(animator.IsTriggerSet("Jump"));
        NoErrors();
    }
}
