/*
 * Exercises the playable vampire through the on-screen controls: walking with the stick, the
 * stick's thrust scaling, jumping with a late-jump window after a ledge, the bat dash and crate
 * pushing. Tests read the character's body, animator and static flags after fixed frame counts, so
 * each expected number depends on the physics step and the tuning values it reads.
 */
using System;
using UnityEngine;
using Xunit;

public class VampireTests : Play
{
    private static Rigidbody2D Body => Get<Rigidbody2D>("MainCharacter");

    [Fact]
    public void VampireWalksWhereTheStickPointsAndStopsOnRelease()
    {
        Start(1);
        Stick(-100f);
        Frames(70);
        // After 70 frames of holding the stick the character's x is still 0; movement shows up
        // only in the 25 frames that follow.
        Assert.Equal(0f, At("MainCharacter").x);
        float fastest = 0f;
        for (int i = 0; i < 25; i++)
        {
            Frames(1);
            fastest = Math.Max(fastest, Math.Abs(Body.velocity.x));
        }
        Assert.True(At("MainCharacter").x < -1f);
        Assert.True(Named("MainCharacter").transform.localScale.x < 0f);
        Assert.True(Get<Animator>("MainCharacter").GetBool("isWalking"));
        Assert.True(Vampire.isOnGround);
        Assert.Equal(0.6f, At("MainCharacter").y, 2);
        // Top speed may exceed the cap by at most one frame of acceleration, thrust / mass × fixed
        // step, and must come within 1 of the cap.
        Assert.InRange(fastest, Vampire.maxHorizontalVelocity - 1f, Vampire.maxHorizontalVelocity + Vampire.thrust / Body.mass * Time.fixedDeltaTime);

        Release();
        Frames(30);
        Assert.Equal(0f, Body.velocity.x);
        Assert.False(Get<Animator>("MainCharacter").GetBool("isWalking"));
    }

    [Fact]
    public void StickThrustFollowsTheOffsetUpToItsRadius()
    {
        Start(1);
        Joystick joystick = Get<Joystick>("Joystick");
        Stick(50f);
        // An offset of 50 gives thrust 0.5 and one of -250 is clamped to -1, so thrust is offset
        // over a radius of 100, limited to ±1.
        Assert.Equal(0.5f, joystick.thrust);
        Stick(-250f);
        Assert.Equal(-1f, joystick.thrust);
        Release();
        Assert.Equal(0f, joystick.thrust);
    }

    [Fact]
    public void JumpRisesOnceAndLandsWithCoyoteTimeAfterALedge()
    {
        Level();
        Tap("Button - Jump");
        float top = 0f;
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            top = Math.Max(top, At("MainCharacter").y);
            if (i == 10) Tap("Button - Jump");
        }
        Assert.InRange(top, 2.5f, 4f);
        // A second jump tap at frame 10, while airborne, must add no jump, so the jump sound plays
        // once.
        Assert.Equal(1, Count("[sound] jump"));
        Assert.InRange(Pitch("jump"), 0.9f, 1.1f);
        Assert.Equal(0.6f, At("MainCharacter").y, 2);
        Assert.True(Vampire.isOnGround);

        foreach (int late in new[] { 0, 11 })
        {
            Place("MainCharacter", 52.4f, 3.1f);
            Stick(100f);
            // Steps at least two frames, then stops as soon as the character leaves the ground,
            // within 40 frames.
            for (int i = 0; i < 40 && (i < 2 || Vampire.isOnGround); i++)
            {
                Frames(1);
            }
            Release();
            Frames(late);
            Tap("Button - Jump");
            Frames(2);
            // A jump tapped on the first frame off the ledge still lifts the character, while one
            // tapped 11 frames later does not.
            Assert.Equal(late == 0, Body.velocity.y > 0f);
            Frames(60);
        }
    }

    [Fact]
    public void BatDashFliesItsDistanceStopsAtWallsAndWaitsItsDelay()
    {
        Level();
        float x = At("MainCharacter").x;
        Tap("Button - Dash");
        Frames(3);
        Assert.Equal("Bat", Vampire.tag);
        Assert.Equal(0f, Body.gravityScale);
        Frames(27);
        Assert.Equal("Character", Vampire.tag);
        Assert.Equal(6f, Body.gravityScale);
        // A dash turns the character into a bat with no gravity, then after 30 frames restores tag
        // and gravity 6, having moved it 5 to 5.5 units.
        Assert.InRange(At("MainCharacter").x - x, 5f, 5.5f);

        x = At("MainCharacter").x;
        Tap("Button - Dash");
        Frames(10);
        // A second dash tapped right away moves it less than 0.1, because the delay has not run
        // out.
        Assert.Equal(x, At("MainCharacter").x, 1);

        Frames(150);
        Stick(-100f);
        Frames(1);
        Release();
        Place("MainCharacter", 1f, 4f);
        Frames(1);
        Tap("Button - Dash");
        Frames(3);
        float height = At("MainCharacter").y;
        Frames(12);
        // During a mid-air dash the height holds still since gravity is off, and the dash started
        // at x 1 heading left ends at -2.6.
        Assert.Equal(height, At("MainCharacter").y);
        Frames(10);
        Assert.Equal("Character", Vampire.tag);
        Assert.Equal(-2.6f, At("MainCharacter").x, 1);
    }

    [Fact]
    public void CratesMoveOnlyAfterThePushDelay()
    {
        Level();
        Bite();
        Tap("Button - Swap");
        Stick(100f);
        Frames(20);
        // For the first 20 frames of pushing, the crate stays at x 10; only by frame 60 has it
        // moved past 10.2.
        Assert.Equal(10f, At("Crate B").x, 3);
        Frames(40);
        Assert.True(At("Crate B").x > 10.2f);

        Release();
        Tap("Button - Swap");
        Place("Minion", 8f, 0.62f);
        Place("Crate B", 10f, 0.5f);
        Place("MainCharacter", 11.5f, 0.6f);
        Stick(100f);
        Frames(20);
        // The same delay holds when the main character pushes Crate A from x 11.5.
        Assert.Equal(13f, At("Crate A").x, 3);
        Frames(30);
        Assert.True(At("Crate A").x > 13.2f);
    }
}
