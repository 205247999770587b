/*
 * Checks the level screen. Nine level balls are numbered 1 to 9, and a level opens either by its
 * saved key or by the best score of the level before it. Stars reflect that level's best. Clicking
 * an open level stores it, animates it, and after a second shows an interstitial and opens help,
 * or the game once help was seen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
    /// <summary>
    /// Finds a level ball by the number it shows; Single fails if none or several match.
    /// </summary>
    static LevelBall Level(int n) => Object.FindObjectsOfType<LevelBall>().Single(b => b.LevelText.text == n.ToString());

    static bool Open(int n) => Level(n).GetComponent<Button>().interactable;

    static int Stars(int n) => new[] { Level(n).Star1, Level(n).Star2, Level(n).Star3 }.Count(s => s.activeSelf);

    [Fact]
    public void OpenLevelStoresItAnimatesAndOpensHelpThenGameAfterASecond()
    {
        Player.Load("LevelScene");
        Assert.Equal(Enumerable.Range(1, 9).Select(n => n.ToString()), Object.FindObjectsOfType<LevelBall>().Select(b => b.LevelText.text));
        Run("click 2");
        // Clicking locked level 2 stores nothing.
        Assert.False(PlayerPrefs.HasKey("LevelSelected"));
        Run("click 1");
        Assert.Equal("1", PlayerPrefs.GetString("LevelSelected"));
        Assert.Equal("Appear", Level(1).GetComponent<Animator>().trigger);
        Assert.Null(Level(2).GetComponent<Animator>().trigger);
        Assert.Contains("Interstitial shown", Run("wait 1"));
        Assert.Equal("HelpScene", Player.Scene);

        PlayerPrefs.SetString("HelpSceneLoading", "1");
        Player.Load("LevelScene");
        Run("click 1", "wait 1");
        Assert.Equal("GameScene", Player.Scene);
    }

    [Fact]
    public void LevelsOpenByKeyOrByThePreviousBestAndShowStarsAboveEachThousand()
    {
        PlayerPrefs.SetInt("Level3", 1);
        PlayerPrefs.SetInt("Level4", 2);
        PlayerPrefs.SetInt("Level5_HighScore", 2500);
        PlayerPrefs.SetInt("Level7_HighScore", 1000);
        PlayerPrefs.SetInt("Level8_HighScore", 3001);
        Player.Load("LevelScene");
        // Level 3 opens by its key of 1, while a key of 2 opens nothing and is reset to 0. Bests
        // of 2500, 1000 and 3001 open levels 6, 8 and 9, and level 7 stays shut with no level-6
        // best.
        Assert.Equal(new[] { true, false, true, false, true, true, false, true, true }, Enumerable.Range(1, 9).Select(Open));
        Assert.False(Level(3).ImageLock.activeSelf);
        Assert.True(Level(2).ImageLock.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Level4"));
        // A star needs more than each thousand: 2500 gives 2, 1000 gives 0, 3001 gives 3, and no
        // best gives 0.
        Assert.Equal(new[] { 2, 0, 0, 3 }, new[] { 5, 6, 7, 8 }.Select(Stars));
    }

    [Theory]
    [InlineData("click Score", "ScoreScene")]
    [InlineData("click Shop", "ShopScene")]
    [InlineData("click Home", "HomeScene")]
    [InlineData("Escape", "HomeScene")]
    public void ButtonsAndEscapeOpenTheirScreens(string command, string scene)
    {
        Player.Load("LevelScene");
        Run(command);
        Assert.Equal(scene, Player.Scene);
    }
}
