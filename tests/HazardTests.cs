/*
 * Plays scene 1 to check its hazards: lights that kill the vampire unless a Ground-layer block or
 * the lowered free platform shields it, spikes that stop both characters, respawn at the latest
 * checkpoint, and a lever that puts out a light. Tests move bodies with Place, advance frames,
 * then read alive flags, animator booleans, positions and counts of printed sound lines. DiesAt
 * lets one test probe several spots in turn, because each probe waits out the respawn first.
 */
using UnityEngine;
using Xunit;

public class HazardTests : Play
{
    /// <summary>
    /// Puts the vampire there and tells whether it died; then waits out the respawn.
    /// </summary>
    private static bool DiesAt(float x, float y = 0.6f)
    {
        Place("MainCharacter", x, y);
        // Two frames give the hazard time to act before isAlive is read.
        Frames(2);
        bool died = !Vampire.isAlive;
        // Respawn lands between 52 and 57 frames after death (see
        // BurntVampireComesBackAtTheCheckpoint), so 2 + 60 = 62 frames leaves the vampire alive
        // for the next probe.
        Frames(60);
        return died;
    }

    [Fact]
    public void LightsKillUnlessSomethingShieldsAndTheBoxOnceAPlatformBlocksIt()
    {
        Level();
        Assert.True(DiesAt(34f));
        // A 10-wide, 0.2-high Ground block at y 3 shades x 34; it is turned off afterwards so it
        // cannot shield the next probe.
        GameObject shield = Block(34f, 3f, 10f, 0.2f);
        Assert.False(DiesAt(34f));
        shield.SetActive(false);

        Assert.True(DiesAt(44f));
        // The light at x 44 needs a wider block, 12 units.
        shield = Block(44f, 3f, 12f, 0.2f);
        Assert.False(DiesAt(44f));
        shield.SetActive(false);

        Assert.True(DiesAt(26f));
        // Polls in 10-frame steps until the free platform is at or below y 1.85; the loop has no
        // frame limit.
        while (At("Free Platform").y > 1.85f)
        {
            Frames(10);
        }
        Assert.False(DiesAt(26f));
    }

    [Fact]
    public void SpikesKillTheVampireAndStopTheMinion()
    {
        Level();
        // One frame on the spikes at x 64 is enough to kill, and isBurning is set as for a light.
        Place("MainCharacter", 64f, 0.6f);
        Frames(1);
        Assert.False(Vampire.isAlive);
        Assert.True(Get<Animator>("MainCharacter").GetBool("isBurning"));

        // 0.62 is the minion's resting height used throughout these tests.
        Place("Minion", 64f, 0.62f);
        Frames(1);
        Assert.False(Minion.isAlive);
    }

    [Fact]
    public void BurntVampireComesBackAtTheCheckpoint()
    {
        Level();
        Place("MainCharacter", 34f, 0.6f);
        Frames(1);
        Assert.False(Vampire.isAlive);
        Frames(50);
        // After 51 frames the body is still dead and still at x 34; by frame 57 it is back at
        // Checkpoint 1.
        Assert.False(Vampire.isAlive);
        Assert.Equal(34f, At("MainCharacter").x, 1);
        Frames(6);
        Assert.True(Vampire.isAlive);
        Assert.False(Get<Animator>("MainCharacter").GetBool("isBurning"));
        Assert.Equal(At("Checkpoint 1"), At("MainCharacter"));
        Assert.Equal(1, Count("[sound] fail"));
    }

    [Fact]
    public void LaterCheckpointTakesOverAndCallsTheMinionWithoutItsCrate()
    {
        Level();
        MinionAtCrate();
        Tap("Button - Ability");
        Frames(20);
        Assert.Same(Named("Minion").transform, Named("Crate B").transform.parent);
        Vector2 crate = At("Crate B");
        Tap("Button - Swap");

        // At x 68 the vampire reaches Checkpoint 2: index 1 becomes current, Checkpoint 1 is
        // hidden, and the minion is called to x 66.5, leaving Crate B where it was and restoring
        // the unlifted layer and collider size.
        Place("MainCharacter", 68f, 0.6f);
        Frames(2);
        Assert.True(Get<Checkpoint>("Checkpoint 2").isActivated);
        Assert.Equal(1, Get<CheckpointManager>("GameManager").currentCheckpoint);
        Assert.False(Named("Checkpoint 1").activeSelf);
        Assert.Equal(1, Count("[sound] checkpointfire"));
        Assert.Equal(66.5f, At("Minion").x, 2);
        Assert.Equal(0.62f, At("Minion").y, 2);
        Assert.Null(Named("Crate B").transform.parent);
        Assert.Equal(crate.x, At("Crate B").x, 2);
        Assert.Equal(LayerMask.NameToLayer("BoxBeforeLifted"), Named("Crate B").layer);
        Assert.Equal(new Vector2(2f, 3.1f), Get<BoxCollider2D>("Minion").size);

        // The vampire then dies at x 34; it respawns at Checkpoint 2, but the minion is not called
        // again and the checkpoint sound does not repeat.
        Place("Minion", 60f, 0.62f);
        Place("MainCharacter", 34f, 0.6f);
        Frames(60);
        Assert.Equal(At("Checkpoint 2"), At("MainCharacter"));
        Assert.Equal(60f, At("Minion").x, 2);
        Assert.Equal(1, Count("[sound] checkpointfire"));
    }

    [Fact]
    public void LeverPutsOutTheWideLight()
    {
        Level();
        // At (38, 2.2) the vampire touches the lever, and the light at x 44 that killed it in the
        // first test no longer does.
        Place("MainCharacter", 38f, 2.2f);
        Frames(1);
        Assert.False(Named("Wide Light").activeSelf);
        Assert.True(Get<Animator>("Chandelier").GetBool("isLeverActivated"));
        Assert.Equal("LeverOn", Get<SpriteRenderer>("Lever").sprite.name);
        Assert.Equal(1, Count("[sound] lever"));
        Assert.False(DiesAt(44f));
    }
}
