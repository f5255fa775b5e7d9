/*
 * Drives the main menu, scene 0, through Play's helpers. The preferences passed to Start decide
 * which start button and screen appear. Taps walk the intro and the level select, and results are
 * read from active flags, button interactability, PlayerPrefs, the prefs file and the captured
 * console. Several tests restart the scene mid-test; Start with no preferences keeps what the
 * earlier run saved, so a test can check what that run wrote.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so a child of a hidden screen counts
    /// as hidden.
    /// </summary>
    private static bool Shown(string name) => Named(name).activeInHierarchy;

    [Fact]
    public void MainMenuFollowsSavedProgress()
    {
        Start(0);
        // With no saved progress the first-time button replaces Start, so this tap opens nothing.
        Tap("Button - Start");
        Assert.False(Shown("Level Select Screen"));
        Assert.True(Shown("Button - First Time Start"));
        Assert.False(Shown("Button - Start"));
        // Exit is locked at first and usable by frame 14; the Level 1 button unlocks by frame 54.
        Assert.False(Get<Button>("Button - Exit").interactable);
        Frames(14);
        Assert.True(Get<Button>("Button - Exit").interactable);
        Assert.False(Get<Button>("Button - Level 1").interactable);
        Frames(40);
        Assert.True(Get<Button>("Button - Level 1").interactable);

        // A saved value of 2 marks the intro as seen and swaps the two start buttons.
        Start(0, ("hasIntroAlreadyBeenPlayed", 2));
        Frames(1);
        Assert.False(Shown("Button - First Time Start"));
        Assert.True(Shown("Button - Start"));

        // hasLevelTransitioned 1 opens the level select directly and is reset to 0, so it acts
        // only once.
        Start(0, ("hasIntroAlreadyBeenPlayed", 2), ("levelReached", 1), ("hasLevelTransitioned", 1));
        Frames(1);
        Assert.True(Shown("Level Select Screen"));
        Assert.False(Shown("Menu Screen"));
        Assert.Equal(0, PlayerPrefs.GetInt("hasLevelTransitioned"));

        // Reaching level 4 records hasFinishedGame 1 and leaves the menu screen up.
        Start(0, ("hasIntroAlreadyBeenPlayed", 2), ("levelReached", 4));
        Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("hasFinishedGame"));
        Assert.True(Shown("Menu Screen"));
        Assert.False(Shown("Level Select Screen"));

        Application.Quit();
        // Without new preferences the start keeps the saved progress; this time the level select
        // opens instead of the menu screen.
        Start(0);
        Frames(1);
        Assert.True(Shown("Level Select Screen"));
    }

    [Fact]
    public void IntroShowsThreePicturesThenLevelSelect()
    {
        Start(0);
        Frames(20);
        Tap("Button - First Time Start");
        Assert.True(Shown("Intro Picture 1"));
        Assert.False(Shown("Intro Picture 2"));
        // Each Next shows the following picture; the third Next saves 2, closes the panel and
        // opens the level select.
        Tap("Button - Next");
        Assert.True(Shown("Intro Picture 2"));
        Tap("Button - Next");
        Assert.True(Shown("Intro Picture 3"));
        Assert.False(Shown("Level Select Screen"));
        Tap("Button - Next");
        Assert.True(Shown("Level Select Screen"));
        Assert.False(Shown("Intro Panel"));
        Assert.Equal(2, PlayerPrefs.GetInt("hasIntroAlreadyBeenPlayed"));
        Assert.False(Shown("Button - First Time Start"));
        Assert.True(Shown("Button - Start"));
    }

    [Fact]
    public void LevelSelectShowsTheLevelsReached()
    {
        // With levelReached 2, buttons up to Level 3 show and Level 4 stays hidden; levels 1 and 2
        // are lit, while level 3 is highlighted but unlit.
        Start(0, ("hasIntroAlreadyBeenPlayed", 2), ("levelReached", 2));
        Frames(15);
        Tap("Button - Start");
        Frames(2);
        Assert.True(Shown("Button - Level 1"));
        Assert.True(Shown("Button - Level 2"));
        Assert.True(Shown("Button - Level 3"));
        Assert.False(Shown("Button - Level 4"));
        Assert.True(Get<Image>("Level 1 Lights").enabled);
        Assert.True(Get<Image>("Level 2 Lights").enabled);
        Assert.True(Get<Image>("Level 3 Highlight").enabled);
        Assert.False(Get<Image>("Level 3 Lights").enabled);
    }

    [Fact]
    public void LevelLoadsBehindTheBarAndMenuReturns()
    {
        Start(0, ("hasIntroAlreadyBeenPlayed", 2));
        Frames(60);
        Tap("Button - Start");
        Tap("Button - Level 1");
        Assert.True(Shown("Loading Screen"));
        Image bar = Get<Image>("Loading Bar Fill");
        float last = bar.fillAmount;
        // Runs at most 10 frames while the character is absent, checking that the bar never
        // shrinks, and ends with it full.
        for (int i = 0; i < 10 && Named("MainCharacter") == null; i++)
        {
            Assert.True(bar.fillAmount >= last);
            last = bar.fillAmount;
            Frames(1);
        }
        Assert.Equal(1f, last);
        Tap("Button - Dash");
        Assert.NotNull(Named("MainCharacter"));
        Assert.Null(Named("MainMenu"));

        // The menu button unloads the level and brings back the main menu.
        Tap("Button - Menu");
        Frames(1);
        Assert.NotNull(Named("MainMenu"));
        Assert.Null(Named("MainCharacter"));
    }

    [Fact]
    public void LevelMissingFromTheBuildLeavesTheMenuRunning()
    {
        Start(0, ("hasIntroAlreadyBeenPlayed", 2), ("levelReached", 2));
        Frames(60);
        Tap("Button - Start");
        // Build index 2 can't be loaded; the error goes to the captured console, the menu stays,
        // and Level 1 still loads.
        Tap("Button - Level 2");
        Frames(5);
        Assert.Contains("build index 2 couldn't be loaded", output.ToString());
        Assert.NotNull(Named("MainMenu"));
        Tap("Button - Level 1");
        Frames(5);
        Assert.NotNull(Named("MainCharacter"));
    }

    [Fact]
    public void ClearDataForgetsProgressAndReloadsTheMenu()
    {
        Start(0, ("hasIntroAlreadyBeenPlayed", 2), ("levelReached", 3));
        Frames(1);
        Tap("Button - Clear Data");
        // Clearing resets the sliders to 1, 0.75 and 0.75, empties the prefs file and, two frames
        // later, reloads the menu as for a first run.
        Assert.Equal(1f, Get<Slider>("Master Volume").value);
        Assert.Equal(0.75f, Get<Slider>("Music Volume").value);
        Assert.Equal(0.75f, Get<Slider>("SFX Volume").value);
        Assert.Empty(File.ReadAllText(Host.prefsPath).Trim());
        Frames(2);
        Assert.True(Shown("Button - First Time Start"));
        Assert.Equal(0, PlayerPrefs.GetInt("levelReached"));
    }

    [Fact]
    public void ExitQuitsOnceUnlockedAndKeepsProgress()
    {
        Start(0);
        Frames(20);
        Tap("Button - First Time Start");
        Tap("Button - Next");
        Tap("Button - Next");
        Tap("Button - Next");
        // After the intro, by frame 20 and later, Exit quits the application.
        Tap("Button - Exit");
        Assert.True(Host.hasQuit);

        Start(0);
        Frames(1);
        Assert.True(Shown("Button - Start"));
        // One frame in, Exit is still locked (it needs 14 frames), so the tap does not quit.
        Tap("Button - Exit");
        Assert.False(Host.hasQuit);
    }
}
