/*
 * Drives one loaded level through scripted placements and frame steps to check the puzzle objects:
 * a pressure plate that runs its platform, a free platform on a sine path, a two-plate scale, and
 * the pause screen. Each test places bodies by name at fixed coordinates, advances a set number of
 * frames, then asserts positions, scales, colours or flags read back from scene objects.
 */
using UnityEngine;
using Xunit;

public class PuzzleTests : Play
{
    [Fact]
    public void PressurePlateRunsItsPlatformWhileHeldAndCountsOneHolder()
    {
        Level();
        Transform plate = Named("Pressure Plate").transform;
        float x = At("Plate Platform").x;
        // With nothing on the plate the platform's x must not change over ten frames.
        Frames(10);
        Assert.Equal(x, At("Plate Platform").x);

        Place("Crate A", 15.6f, 0.5f);
        Frames(2);
        // A pressed plate shows half height and gray; released it returns to height 1 and black.
        Assert.Equal(0.5f, plate.localScale.y);
        Assert.Equal(Color.gray, plate.GetComponent<SpriteRenderer>().color);
        Place("Minion", 16.6f, 0.62f);
        Frames(2);
        // Moving the minion off while the crate stays must keep the plate pressed, so the plate
        // goes by whether anything is still on it rather than by the last body to leave.
        Place("Minion", 8f, 0.62f);
        Frames(2);
        Assert.Equal(0.5f, plate.localScale.y);
        x = At("Plate Platform").x;
        Frames(10);
        Assert.NotEqual(x, At("Plate Platform").x);

        Place("Crate A", 12f, 0.5f);
        Frames(2);
        // With the crate moved to x 12 as well, nothing holds the plate, so it releases and the
        // platform stops.
        Assert.Equal(1f, plate.localScale.y);
        Assert.Equal(Color.black, plate.GetComponent<SpriteRenderer>().color);
        x = At("Plate Platform").x;
        Frames(10);
        Assert.Equal(x, At("Plate Platform").x);

        Place("Minion", 16f, 0.62f);
        Frames(2);
        Assert.Equal(0.5f, plate.localScale.y);
        Frames(10);
        Assert.NotEqual(x, At("Plate Platform").x);
    }

    [Fact]
    public void FreePlatformSwingsAndCarriesItsCrate()
    {
        Start(1);
        MovingPlatform platform = Get<MovingPlatform>("Free Platform");
        for (int frame = 50; frame <= 400; frame += 50)
        {
            Frames(50);
            // Expected height follows 2.5 plus the half distance times sin(speed × elapsed frames
            // × fixed step); with frame 50, 100, … the check runs every 50 frames up to 400.
            float y = 2.5f + platform.moveDistanceHalf * Mathf.Sin(platform.moveSpeed * frame * Time.fixedDeltaTime);
            Assert.Equal(y, At("Free Platform").y, 3);
            // The crate stays 0.6 above the platform, showing it is carried rather than left
            // behind.
            Assert.Equal(y + 0.6f, At("Crate D").y, 3);
        }

        Frames(1000);
        Assert.Equal(At("Free Platform").y + 0.6f, At("Crate D").y, 3);
    }

    [Fact]
    public void ScaleSinksTheHeavierPlateUntilBlockedOrLevelled()
    {
        Level();
        Transform left = Named("ScalePlateLeft").transform;
        Transform right = Named("ScalePlateRight").transform;
        float rest = left.position.y;

        Place("Minion", 72f, 0.62f);
        Frames(2);
        // One minion on the left plate reads as weight 2, and moving it away drops the reading to
        // 0.
        Assert.Equal(2f, left.GetComponent<ScalePlate>().weightOnTop);
        Place("Minion", 4f, 0.62f);
        Frames(2);
        Assert.Equal(0f, left.GetComponent<ScalePlate>().weightOnTop);

        Place("Crate B", 71.5f, -0.9f);
        Place("Crate A", 72.5f, -0.9f);
        Place("Minion", 72f, 0.62f);
        // Crates placed at y -0.9 under the left plate hold it at rest even with the minion on
        // top.
        Frames(30);
        Assert.Equal(rest, left.position.y);
        Place("Crate A", 80f, 0.5f);
        Frames(30);
        Assert.Equal(rest, left.position.y);

        Place("Crate B", 82f, 0.5f);
        Frames(100);
        // Once the crates are moved out from under it, the left plate sinks 1.25 and the right
        // rises 1.25, each pulley line ending at its plate's marker.
        Assert.Equal(rest - 1.25f, left.position.y, 3);
        Assert.Equal(rest + 1.25f, right.position.y, 3);
        Assert.Equal(left.Find("LineRenderEndVertical").position, Named("PulleyLeft").GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal(right.Find("LineRenderEndVertical").position, Named("PulleyRight").GetComponent<LineRenderer>().GetPosition(1));

        Place("Minion", 4f, 0.62f);
        Frames(100);
        // Removing the minion evens the plates and both settle back at the rest height.
        Assert.Equal(rest, left.position.y, 3);
        Assert.Equal(rest, right.position.y, 3);

        Place("Minion", 72f, 0.62f);
        Place("MainCharacter", 71f, 0.6f);
        Frames(45);
        Assert.True(Minion.isAlly);
        // The minion on the plate becomes an ally while the main character stands beside it, and
        // the plate still reads weight 2.
        Assert.Equal(2f, left.GetComponent<ScalePlate>().weightOnTop);
    }

    [Fact]
    public void PauseIgnoresTheStickAndButtonsUntilResume()
    {
        Level();
        Vector2 start = At("MainCharacter");
        Tap("Button - Pause");
        Stick(-100f);
        Tap("Button - Jump");
        Tap("Button - Dash");
        Frames(20);
        // While paused, stick, jump and dash input leave the character exactly where it started.
        Assert.Equal(start, At("MainCharacter"));

        Tap("Button - Resume");
        Frames(20);
        Assert.True(At("MainCharacter").x < start.x - 1f);

        Place("Minion", 64f, 0.62f);
        Frames(1);
        Tap("Button - Pause");
        Tap("Button - Resume");
        // After one frame with the minion at x 64, a pause and resume leave it no longer alive.
        Assert.False(Minion.isAlive);
    }
}
