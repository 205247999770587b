/*
 * Checks the score screen. Each row shows its level's saved best and date, or "-" for both when
 * none is saved, and up to three stars and a cup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreTests : SceneTest
{
    [Fact]
    public void RowsShowBestDateStarsAndCupAtInclusiveThresholds()
    {
        int[] bests = { 999, 1000, 2000, 3000 };
        for (int level = 1; level <= bests.Length; level++) PlayerPrefs.SetInt("Level" + level + "_HighScore", bests[level - 1]);
        PlayerPrefs.SetString("Level4_HighScoreDate", "13-12-2026");
        Player.Load("ScoreScene");
        var rows = Object.FindObjectsOfType<ButtonScore>();
        string Shown(ButtonScore r) => string.Concat(new[] { r.imageStar1, r.imageStar2, r.imageStar3, r.imageCup }.Select(i => i.gameObject.activeSelf ? "x" : "-"));
        // Unlike the level screen, thresholds here are inclusive: 1000 gives one star, 2000 two,
        // and 3000 three stars and the cup, while 999 and a missing best give none.
        Assert.Equal(new[] { "----", "x---", "xx--", "xxxx", "----" }, rows.Take(5).Select(Shown));
        Assert.Equal("Best: 3000", rows[3].textBestScore.text);
        Assert.Equal("Date: 13-12-2026", rows[3].textDateBestScore.text);
        Assert.Equal("Best: -", rows[4].textBestScore.text);
        Assert.Equal("Date: -", rows[4].textDateBestScore.text);
        Run("Escape");
        Assert.Equal("LevelScene", Player.Scene);
    }
}
