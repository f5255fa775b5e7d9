/*
 * Plays the level to check the minion: the bite that makes it an ally, control moving with the
 * swap button, movement only for the selected character, and lifting and dropping crates where
 * there is room. The tests build on Play's Bite and MinionAtCrate, which walk the vampire into the
 * minion and then the minion to Crate B. Later steps therefore depend on those frame counts
 * leaving the characters where the assertions expect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MinionTests : Play
{
    /// <summary>
    /// Inside this class, Animator(name) calls this helper rather than naming the type.
    /// </summary>
    private static Animator Animator(string name) => Get<Animator>(name);

    [Fact]
    public void BiteFreezesTheVampireThenMakesAnAlly()
    {
        Level();
        Stick(100f);
        // Holds the stick right for at most 100 frames until the bite starts; the vampire then
        // counts as not alive.
        for (int i = 0; i < 100 && !Animator("MainCharacter").GetBool("isBiting"); i++)
        {
            Frames(1);
        }
        Assert.False(Vampire.isAlive);
        // After 38 more frames nothing has changed; within 3 more the vampire is back, the minion
        // is an ally with isBit set, and one bite sound was printed.
        Frames(38);
        Assert.False(Vampire.isAlive);
        Assert.False(Minion.isAlly);
        Frames(3);
        Assert.True(Vampire.isAlive);
        Assert.True(Minion.isAlly);
        Assert.True(Animator("Minion").GetBool("isBit"));
        Assert.Equal(1, Count("[sound] bite"));
    }

    [Fact]
    public void SwapHandsControlCameraIconAndIndicatorToAnAlly()
    {
        Level();
        CharacterSwap swap = Get<CharacterSwap>("GameManager");
        // Before any bite there is no ally, so swap keeps the vampire chosen.
        Tap("Button - Swap");
        Assert.Same(Named("MainCharacter").transform, swap.chosenCharacter);

        Bite();
        Stick(100f);
        Frames(5);
        // Swapping while the stick is held stops the vampire: x velocity 0 and walking cleared.
        Tap("Button - Swap");
        Assert.Same(Named("Minion").transform, swap.chosenCharacter);
        Assert.False(Vampire.isSelected);
        Assert.True(Minion.isSelected);
        Assert.Equal(0f, Get<Rigidbody2D>("MainCharacter").velocity.x);
        Assert.False(Animator("MainCharacter").GetBool("isWalking"));
        // One frame later the camera sits on the minion at z -10, the ability icon changes and
        // only the minion's indicator shows.
        Frames(1);
        Assert.Equal(At("Minion"), At("Main Camera"));
        Assert.Equal(-10f, Named("Main Camera").transform.position.z);
        Assert.Equal("Minion Ability", Get<Image>("Button - Ability").sprite.name);
        Assert.True(Named("Minion").transform.Find("SelectionIndicator").GetComponent<SpriteRenderer>().enabled);
        Assert.False(Named("MainCharacter").transform.Find("SelectionIndicator").GetComponent<SpriteRenderer>().enabled);

        Release();
        Tap("Button - Swap");
        Frames(1);
        Assert.True(Vampire.isSelected);
        Assert.False(Minion.isSelected);
        Assert.Equal(At("MainCharacter"), At("Main Camera"));
        Assert.Equal("Vampire Ability", Get<Image>("Button - Ability").sprite.name);
    }

    [Fact]
    public void MinionWalksAndJumpsOnlyWhileSelected()
    {
        Level();
        Bite();
        float x = At("Minion").x;
        // While the vampire is selected, the stick and jump leave the minion in place, x within 3
        // decimals and y at 0.62.
        Stick(-100f);
        Tap("Button - Jump");
        Frames(20);
        Assert.Equal(x, At("Minion").x, 3);
        Assert.Equal(0.62f, At("Minion").y, 2);

        Release();
        // After swapping, 15 frames of left stick move it over 0.5 left, flip its scale and set
        // walking; a jump lifts it above 1.5 within 5 frames.
        Tap("Button - Swap");
        Stick(-100f);
        Frames(15);
        Assert.True(At("Minion").x < x - 0.5f);
        Assert.True(Named("Minion").transform.localScale.x < 0f);
        Assert.True(Animator("Minion").GetBool("isWalking"));
        Tap("Button - Jump");
        Frames(5);
        Assert.True(At("Minion").y > 1.5f);
    }

    [Fact]
    public void MinionLiftsAndDropsCratesWhereThereIsRoom()
    {
        Level();
        MinionAtCrate();
        Transform crate = Named("Crate B").transform;
        Transform minion = Named("Minion").transform;
        BoxCollider2D collider = Get<BoxCollider2D>("Minion");

        // A 1 by 0.5 ceiling at y 2 over the minion blocks the lift; the frame lets physics
        // register the new collider before the tap.
        GameObject ceiling = Block(minion.position.x, 2f, 1f, 0.5f);
        Frames(1);
        Tap("Button - Ability");
        Assert.Null(crate.parent);
        ceiling.SetActive(false);
        Frames(1);
        Tap("Button - Ability");
        // The lift parents the crate, makes it kinematic, moves it to BoxAfterLifted, grows the
        // collider to 2.35 by 6.3 and prints a pitch between 0.8 and 1.2.
        Assert.Same(minion, crate.parent);
        Assert.InRange(Pitch("liftcrate"), 0.8f, 1.2f);
        Assert.True(crate.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(LayerMask.NameToLayer("BoxAfterLifted"), crate.gameObject.layer);
        Assert.Equal(new Vector2(2.35f, 6.3f), collider.size);
        Frames(20);
        Assert.Equal(minion.position.y + 1.24f, crate.position.y, 2);

        Vector2 drop = minion.Find("DropBoxCenterPos").position;
        // A wall at the drop point plus Crate A beside it block the drop, and Crate A is not
        // picked up.
        GameObject wall = Block(drop.x, drop.y, 0.5f, 0.5f);
        Place("Crate A", drop.x + 0.05f, drop.y + 0.75f);
        Frames(1);
        Tap("Button - Ability");
        Assert.Same(minion, crate.parent);
        Assert.Null(Named("Crate A").transform.parent);
        wall.SetActive(false);
        Place("Crate A", 13f, 0.5f);
        Frames(1);
        // With room, the crate lands exactly on DropBoxCenterPos, returns to the unlifted layer
        // and size, and settles at y 0.5 within 20 frames.
        Tap("Button - Ability");
        Assert.Null(crate.parent);
        Assert.Equal(drop, (Vector2)crate.position);
        Assert.Equal(LayerMask.NameToLayer("BoxBeforeLifted"), crate.gameObject.layer);
        Assert.Equal(new Vector2(2f, 3.1f), collider.size);
        Frames(20);
        Assert.Equal(0.5f, crate.position.y, 2);
    }
}
