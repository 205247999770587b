/*
 * Checks the help screen. Play stores HelpSceneLoading as "1", sets LevelSelected to "1" only when
 * no level was saved, and opens GameScene. Escape returns to HomeScene.
 */
using UnityEngine;
using Xunit;

public class HelpTests : SceneTest
{
    [Fact]
    public void PlayMarksHelpSeenAndStartsLevelOne()
    {
        Player.Load("HelpScene");
        Run("click Play");
        Assert.Equal("1", PlayerPrefs.GetString("HelpSceneLoading"));
        Assert.Equal("1", PlayerPrefs.GetString("LevelSelected"));
        Assert.Equal("GameScene", Player.Scene);
    }

    [Fact]
    public void PlayKeepsThePickedLevelAndEscapeGoesHome()
    {
        PlayerPrefs.SetString("LevelSelected", "4");
        Player.Load("HelpScene");
        Run("click Play");
        // A level saved as "4" is kept rather than reset to 1.
        Assert.Equal("4", PlayerPrefs.GetString("LevelSelected"));
        Player.Load("HelpScene");
        Run("Escape");
        Assert.Equal("HomeScene", Player.Scene);
    }
}
