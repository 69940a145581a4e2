/*
 * Checks the main menu scene as the host boots it: the start, settings, win, lose, return and quit
 * buttons, the volume sliders and their persistence across a restart, the sound container's
 * handling of unknown and looped sounds, and the host's messages for mistyped commands. Each test
 * gets its own prefs folder and boot from SceneTest.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void StartShowsTheMenuWithItsMusic()
    {
        Assert.True(Menu.MainMenuUIGO.activeInHierarchy);
        Assert.True(Source("Music0").isPlaying);
        Assert.False(Menu.Boss.activeSelf);
    }

    [Fact]
    public void StartGameHidesTheMenuSwitchesMusicAndWakesTheBoss()
    {
        Run("click Menu StartGame");

        Assert.False(Menu.MainMenuUIGO.activeSelf);
        Assert.False(Source("Music0").isPlaying);
        Assert.True(Source("Music1").isPlaying);
        Assert.True(Menu.Boss.activeInHierarchy);
    }

    [Fact]
    public void SettingsOpensAndGoesBack()
    {
        Run("click Menu SettingsButton");
        Assert.True(Menu.SettingsUIGO.activeSelf);
        Assert.False(Menu.MainMenuUIGO.activeSelf);

        Run("click Menu SettingsBackButton");
        Assert.False(Menu.SettingsUIGO.activeSelf);
        Assert.True(Menu.MainMenuUIGO.activeSelf);
    }

    [Fact]
    public void VolumesFollowTheSlidersAndComeBackAtTheNextStart()
    {
        // Nothing has been saved to the fresh prefs folder yet, so both volumes start at 0.5.
        Assert.Equal(0.5f, Source("PlayerHit").volume);
        Assert.Equal(0.5f, Source("Music0").volume);

        Run("set SFXSlider 0.2", "set MusicSlider 0.7");
        Assert.All(SoundContainer.ActiveInstance.soundArray, s => Assert.Equal(0.2f, s.audioSource.volume));
        Assert.All(SoundContainer.ActiveInstance.musicArray, s => Assert.Equal(0.7f, s.audioSource.volume));
        Assert.True(File.Exists(Path.Combine(PrefsFolder, "PlayerPrefs.txt")));

        // Booting again resets the engine but keeps PrefsFolder, so the volumes written above must
        // be read back from PlayerPrefs.txt.
        Boot();
        Assert.Equal(0.2f, Source("Laser").volume);
        Assert.Equal(0.7f, Source("Music0").volume);
        Assert.Contains("SFXSlider (0.00, 0.00, 0.00) value 0.2", Run("show"));
    }

    [Fact]
    public void WinAndLoseScreensShowAndReturnToMenuReloadsTheScene()
    {
        var oldSounds = SoundContainer.ActiveInstance;
        Run("click Menu StartGame", "click Menu ShowWinScreen", "click Menu ShowLoseScreen");
        Assert.True(Menu.WinScreen.activeSelf);
        Assert.True(Menu.LoseMenu.activeSelf);

        Run("click Menu ReturnToMenu");

        Assert.False(Menu.WinScreen.activeSelf);
        Assert.True(Menu.MainMenuUIGO.activeSelf);
        Assert.False(Menu.Boss.activeSelf);
        // ReturnToMenu reloads the scene, so the sound container must be a new instance and not
        // the one captured before the game started.
        Assert.NotSame(oldSounds, SoundContainer.ActiveInstance);
        Assert.True(Source("Music0").isPlaying);
        Assert.False(Source("Music1").isPlaying);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Run("click Menu QuitGame");

        Assert.True(Program.Quit);
    }

    [Fact]
    public void SoundContainerPlaysNothingForAMissingNameAndKeepsALoopedSoundLooping()
    {
        var console = System.Console.Out;
        var log = new StringWriter();
        // The missing-name errors go to Console.Out, so it is swapped for a StringWriter and
        // restored before any assertion can throw.
        System.Console.SetOut(log);
        SoundContainer.ActiveInstance.PlaySound("Nothing");
        SoundContainer.ActiveInstance.PlayMusic("Nothing");
        System.Console.SetOut(console);
        // Removing carriage returns makes the comparison independent of the platform's line
        // ending.
        Assert.Equal("ERROR: Sound not found\nERROR: Music not found\n", log.ToString().Replace("\r", ""));
        // Exactly one source may be playing, which shows that neither missing name started
        // anything.
        Assert.Single(SoundContainer.ActiveInstance.musicArray.Concat(SoundContainer.ActiveInstance.soundArray), s => s.audioSource.isPlaying);

        SoundContainer.ActiveInstance.PlaySoundLooped("Laser");
        Run("wait 2");
        Assert.True(Source("Laser").loop);
        Assert.True(Source("Laser").isPlaying);
    }

    [Fact]
    public void HostNamesAMistypedCommandOrObjectAndGoesOn()
    {
        Assert.StartsWith("unknown command jump", Run("jump"));
        // The Boss exists but is inactive before StartGame, so the host reports that it has no
        // active object by that name.
        Assert.Equal("no active object named Boss\n", Run("click Boss TakeDirectDamage 1").Replace("\r", ""));
        Assert.StartsWith("Menu has no StartGame taking 1 arguments", Run("click Menu StartGame 1"));
        // The menu is still shown, which proves that none of the mistyped commands changed the
        // scene or stopped the host.
        Assert.True(Menu.MainMenuUIGO.activeSelf);
    }
}
