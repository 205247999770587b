/*
 * Checks the home screen's music and navigation. The saved Music flag, the soundtrack source and
 * the MusicOn button are expected to agree, except on the very first opening. The SoundManager is
 * expected to stay a single object as scenes change.
 */
using UnityEngine;
using Xunit;

public class HomeTests : SceneTest
{
    /// <summary>
    /// Reads the shared SoundManager instance, the same object the last test expects to survive
    /// scene loads.
    /// </summary>
    static bool SoundtrackPlaying => SoundManager.instance.musicSource.isPlaying;

    [Fact]
    public void FirstOpeningStoresMusicOnAndLeavesTheSoundtrack()
    {
        Player.Load("HomeScene");
        // With no saved Music key, 1 is stored and the button shows on, yet the soundtrack is not
        // started.
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.False(SoundtrackPlaying);
        Assert.True(Shown("MusicOn"));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void LaterOpeningsFollowTheSavedMusic(int music, bool on)
    {
        PlayerPrefs.SetInt("Music", music);
        Player.Load("HomeScene");
        Assert.Equal(on, SoundtrackPlaying);
        Assert.Equal(on, Shown("MusicOn"));
    }

    [Fact]
    public void MusicTogglesFlagSoundtrackAndButtonTogether()
    {
        Player.Load("HomeScene");
        Run("click Music");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.False(SoundtrackPlaying);
        Assert.False(Shown("MusicOn"));
        Run("click Music");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.True(SoundtrackPlaying);
        Assert.True(Shown("MusicOn"));
    }

    [Fact]
    public void ButtonsOpenTheirScreensAndEscapeQuits()
    {
        Player.Load("HomeScene");
        // Rate prints an Open URL line for the app's store page instead of changing scene.
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=", Run("click Rate"));
        Run("click Help");
        Assert.Equal("HelpScene", Player.Scene);
        Run("Escape", "click Play");
        Assert.Equal("LevelScene", Player.Scene);
        Run("click Home", "Escape");
        // Escape on the home screen quits the player.
        Assert.True(Player.Quit);
    }

    [Fact]
    public void SoundManagerStaysOneAcrossSceneLoads()
    {
        Player.Load("HomeScene");
        var first = SoundManager.instance;
        PlayerPrefs.SetString("LevelSelected", "1");
        Run("click Help", "click Play");
        Assert.Equal("GameScene", Player.Scene);
        Assert.Same(first, SoundManager.instance);
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
    }
}
