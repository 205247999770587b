/*
 * Plays the game scene through typed commands and reads the grid straight from the GameBall
 * objects. The grid has 10 rows (0 at the top, 9 at the bottom) and 7 columns. SetRows and Drop
 * build a position, and Rows reads back only the rows a case names. The tests cover falling and
 * steering, what a landing clears and scores, level rules past 250 points, power-ups, pause, and
 * game over.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest
{
    const string SwipeDown = "swipe 540 1500 540 500";

    /// <summary>
    /// Every GameBall carries a location, which separates the grid cells from the preview row and
    /// the level display.
    /// </summary>
    static GameBall[] Balls(GameBall.ballLocation location) =>
        UnityEngine.Object.FindObjectsOfType<GameBall>().Where(b => b.location == location).ToArray();

    /// <summary>
    /// Single fails when a cell has no ball or more than one, so every lookup also checks that each
    /// cell holds exactly one ball.
    /// </summary>
    static GameBall Cell(int row, int column) => Balls(GameBall.ballLocation.game).Single(b => b.indRow == row && b.indCol == column);

    /// <summary>
    /// Ordered by column, so index 0 is the front ball that power-ups change, and index 2 is the
    /// slot the later tests read for new-ball status, black balls and the shortened preview.
    /// </summary>
    static GameBall[] Preview => Balls(GameBall.ballLocation.preview).OrderBy(b => b.indCol).ToArray();

    /// <summary>
    /// Single fails unless exactly one grid ball is moving.
    /// </summary>
    static GameBall Falling => Balls(GameBall.ballLocation.game).Single(b => b.moving);

    /// <summary>
    /// Counts occupied cells, the falling ball included.
    /// </summary>
    static int Count => Balls(GameBall.ballLocation.game).Count(b => b.Number != 0);

    // A row as one character a cell: '.' empty, B black (87), T thunder (88), C crystal (89).
    static string Row(int row) => string.Concat(Enumerable.Range(0, 7).Select(c => Cell(row, c).Number switch
    {
        0 => ".", 87 => "B", 88 => "T", 89 => "C", int n => n.ToString()
    }));

    /// <summary>Rows written as "8=5......;9=2......".</summary>
    static void SetRows(string rows)
    {
        // The first character is the row index and the seven characters after "=" are the cells,
        // so only single digits fit and special balls such as 87 must be set directly. For
        // example, "9=2......" puts a 2 in column 0 and empties the rest of row 9.
        foreach (var row in rows.Split(';', StringSplitOptions.RemoveEmptyEntries))
            for (int c = 0; c < 7; c++) Cell(row[0] - '0', c).Number = row[2 + c] == '.' ? 0 : row[2 + c] - '0';
    }

    /// <summary>
    /// Reads back, in the same format, only the rows named in the argument, so Equal(after,
    /// Rows(after)) compares those rows and ignores the others.
    /// </summary>
    static string Rows(string rows) => string.Join(";", rows.Split(';').Select(r => r[0] + "=" + Row(r[0] - '0')));

    static void StartLevel(int level)
    {
        // The game reads the level from this string key when GameScene loads.
        PlayerPrefs.SetString("LevelSelected", level.ToString());
        Player.Load("GameScene");
    }

    /// <summary>Makes the falling ball a number at the top of a column, then lands it.</summary>
    static void Drop(int number, int column, string move = SwipeDown)
    {
        // The current falling ball is cleared first so that the ball placed below is the only
        // moving one.
        foreach (var ball in Balls(GameBall.ballLocation.game).Where(b => b.moving))
        {
            ball.moving = false;
            ball.Number = 0;
        }
        Cell(0, column).Number = number;
        Cell(0, column).moving = true;
        // DownArrow moves a ball one row, which lands it when the row below is full, as it is in
        // ClearColumnsOfEights.
        Run(move);
    }

    /// <summary>Scores 64 points a time by landing an eighth 8 on seven 8s standing on a 9.</summary>
    static void ClearColumnsOfEights(int column, int times)
    {
        for (int time = 0; time < times; time++)
        {
            // Rows 1 to 7 get 8 and row 8 gets 9. The eighth 8 then makes a run of eight, and 8 ×
            // 8 = 64 points, so two times make 128 and four times make 256, past 250.
            for (int row = 1; row < 9; row++) Cell(row, column).Number = row < 8 ? 8 : 9;
            Drop(8, column, "DownArrow");
        }
    }

    /// <summary>Stacks 9s and 5s below the falling ball in column 3, so it lands at the top and the
    /// next ball cannot spawn.</summary>
    static void BlockTheSpawnColumn()
    {
        // Odd rows get 5 and even rows 9, filling rows 1 to 9, so the ball at row 0 can move no
        // further.
        for (int row = 1; row < 10; row++) Cell(row, 3).Number = row % 2 == 0 ? 9 : 5;
    }

    [Fact]
    public void PlayerPicksALevelAndSteersTheFallingBall()
    {
        // With this key set, the level screen goes straight to the game instead of the help
        // screen.
        PlayerPrefs.SetString("HelpSceneLoading", "1");
        Player.Load("LevelScene");
        Run("click 1", "wait 1");
        Assert.Equal("GameScene", Player.Scene);
        Assert.Equal(1, Balls(GameBall.ballLocation.level).Single().Number);
        Assert.All(Preview, b => Assert.InRange(b.Number, 1, 9));
        Assert.Equal(1, Count);
        Assert.Equal(3, Falling.indCol);
        int row = Falling.indRow;
        Run("wait 1");
        Assert.Equal(row + 1, Falling.indRow);
        Run("DownArrow");
        Assert.Equal(row + 2, Falling.indRow);
        // The key and the left tap each move the ball one column, taking it from column 3 to 1;
        // the right key and the tap at x 1000 take it back.
        Run("LeftArrow", "tap 100 900");
        Assert.Equal(1, Falling.indCol);
        Run("RightArrow", "tap 1000 900");
        Assert.Equal(3, Falling.indCol);
        Run(SwipeDown);
        Assert.NotEqual(0, Cell(9, 3).Number);
        // Landing at the bottom, row 9, brings a new falling ball to row 0 at once.
        Assert.Equal(0, Falling.indRow);
        Run("wait 1", "G");
        Assert.Equal(3, Count);
        // No ball on level 1 is hidden as "?" on the printed screen.
        Assert.DoesNotContain("?", Host.Show());
    }

    [Fact]
    public void LevelTwoFillsAStaircaseBeforeTheFirstBall()
    {
        StartLevel(2);
        Assert.Equal(1, Count);
        Run("wait 8.1");
        // Seven rows fill from 1 to 7 balls, 1+2+…+7 = 28 cells, and the first falling ball makes
        // 29.
        Assert.Equal(new[] { ".......", ".......", ".......", "x......", "xx.....", "xxx....", "xxxx...", "xxxxx..", "xxxxxx.", "xxxxxxx" },
            Enumerable.Range(0, 10).Select(r => new string(Row(r).Select(c => c == '.' ? '.' : 'x').ToArray())));
        Run("wait 0.7");
        Assert.Equal(28, Count);
        Run("wait 0.1");
        Assert.Equal(29, Count);
        Assert.Equal((0, 3), (Falling.indRow, Falling.indCol));
    }

    [Fact]
    public void PowerUpButtonsAndBestFollowTheSavedKeys()
    {
        PlayerPrefs.SetInt("Thunder2", 0);
        PlayerPrefs.SetInt("Level1_HighScore", 1234);
        StartLevel(1);
        // Only the slot saved as 0 is hidden. Crystal3 has no saved key, yet it is shown and
        // afterwards reads 1.
        Assert.Equal(new[] { true, false, true, true, true, true },
            new[] { "Thunder1", "Thunder2", "Thunder3", "Crystal1", "Crystal2", "Crystal3" }.Select(Shown));
        Assert.Equal(1, PlayerPrefs.GetInt("Crystal3"));
        Assert.Equal("BEST: 1234", ScoreTracker.Instance.HighScoreMeshText.text);
    }

    /// <summary>
    /// Each case gives the rows to set, the number and column dropped, the rows expected after, and
    /// the score. A cleared group scores the sum of its balls: 7 landing left of 3 and 4 scores
    /// 7+3+4 = 14, two 2s score 4, and thunder or crystal score 0.
    /// </summary>
    [Theory]
    [InlineData("8=5......;9=2......", 2, 1, "8=.......;9=5......", 4)]       // two 2s in a row; the ball above drops in
    [InlineData("9=3533...", 3, 4, "9=35.....", 9)]                          // a gap ends the run
    [InlineData("8=3......;9=3......", 3, 0, "7=.......;8=.......;9=.......", 9)] // three 3s down the column
    [InlineData("9=.34....", 7, 0, "9=.......", 14)]                         // sum to the right
    [InlineData("9=34.....", 7, 2, "9=.......", 14)]                         // sum to the left
    [InlineData("8=2......;9=3......", 5, 0, "7=.......;8=.......;9=.......", 10)] // sum of the balls below
    [InlineData("8=.2.....;9=2......", 2, 0, "8=.......;9=2......", 4)]       // the row clears first, the column stays
    [InlineData("7=1......;8=2......;9=3......", 88, 0, "6=.......;7=.......;8=.......;9=.......", 0)] // thunder
    [InlineData("7=4......;8=56.....;9=1234567", 89, 3, "7=.......;8=4......;9=1234567", 0)] // crystal
    [InlineData("9=5......", 3, 0, "8=3......;9=5......", 0)]                // nothing to clear
    public void LandingClearsAtMostOneGroup(string before, int number, int column, string after, int points)
    {
        StartLevel(1);
        SetRows(before);
        Drop(number, column);
        Assert.Equal(after, Rows(after));
        Assert.Equal(points, ScoreTracker.Instance.Score);
    }

    [Fact]
    public void BlackBallsBesideAClearBecomeNumbers()
    {
        StartLevel(1);
        SetRows("9=2......");
        // The black ball sits right of the pair of 2s that clears in columns 0 and 1.
        Cell(9, 2).Number = 87;
        Cell(9, 2).BallStatus = 1;
        Drop(2, 1);
        Assert.InRange(Cell(9, 2).Number, 1, 9);
        Assert.Equal(0, Cell(9, 2).BallStatus);
    }

    [Fact]
    public void AClearShowsItsPointsForTwoSecondsAndSavesANewBest()
    {
        StartLevel(1);
        SetRows("9=.34....");
        Drop(7, 0);
        Assert.Equal(14, Cell(9, 0).Score);
        Assert.Equal("+14", Cell(9, 0).transform.Find("TextMeshBallScore").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal("14", ScoreTracker.Instance.ScoreMeshText.text);
        Assert.Equal("BEST: 14", ScoreTracker.Instance.HighScoreMeshText.text);
        Assert.Equal(14, PlayerPrefs.GetInt("Level1_HighScore"));
        Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy"), PlayerPrefs.GetString("Level1_HighScoreDate"));
        // The "+14" stays through 1.9 seconds and is gone, with its label disabled, at 2 seconds.
        Run("wait 1.9");
        Assert.Equal(14, Cell(9, 0).Score);
        Run("wait 0.1");
        Assert.Equal(0, Cell(9, 0).Score);
        Assert.False(Cell(9, 0).transform.Find("TextMeshBallScore").GetComponent<TMPro.TMP_Text>().enabled);
    }

    [Fact]
    public void LevelThreeGivesNewBallsAStatusAndTheScreenHidesTheirNumbers()
    {
        StartLevel(3);
        Run("wait 9");
        // Mirrors the printed screen: three characters a cell, "." for empty and "?" for a ball
        // with status 1.
        string OnScreen(GameBall b) => (b.Number == 0 ? "." : b.BallStatus == 1 ? "?" : b.Number.ToString()).PadLeft(3);
        string[] lines = Host.Show().Split('\n');
        int preview = Array.FindIndex(lines, l => l.StartsWith("preview:"));
        Assert.Equal(Enumerable.Range(0, 10).Select(r => string.Concat(Enumerable.Range(0, 7).Select(c => OnScreen(Cell(r, c))))),
            lines.Skip(preview - 10).Take(10));
        Assert.Equal("preview:" + string.Concat(Preview.Select(OnScreen)), lines[preview]);
        Run("G");
        Assert.InRange(Preview[2].BallStatus, 1, 2);
    }

    [Theory]
    [InlineData(4)]
    [InlineData(8)]
    public void EveryTwentyFirstBallIsBlack(int level)
    {
        StartLevel(level);
        for (int spawn = 1; spawn <= 21; spawn++)
        {
            Assert.NotEqual(87, Preview[2].Number);
            Run("G");
            // Emptying the spawn cell after each G lets the next ball come in.
            Cell(0, 3).moving = false;
            Cell(0, 3).Number = 0;
        }
        Assert.Equal((87, 1), (Preview[2].Number, Preview[2].BallStatus));
    }

    [Fact]
    public void LevelFiveFallsFasterPastTwoHundredFiftyPoints()
    {
        StartLevel(5);
        Run("wait 9");
        // Four clears give 256 points. Afterwards the ball falls two rows in 1.6 seconds, where
        // level 1 took a second for one row.
        ClearColumnsOfEights(0, 4);
        int row = Falling.indRow;
        Run("wait 1.6");
        Assert.Equal(row + 2, Falling.indRow);
    }

    [Fact]
    public void LevelSixPushesUpANewBottomRowPastTwoHundredFiftyPointsAndSharesTheTotal()
    {
        StartLevel(6);
        Run("wait 6");
        Assert.Equal("BBBBBBB", Row(9));
        // The black bottom row prints as 87s, not as "?".
        Assert.Contains(" 87 87 87 87 87 87 87\n", Host.Show());
        ClearColumnsOfEights(2, 4);
        Assert.Equal("BBBBBBB", Row(8));
        // Past 250 points the black row moves up to row 8, and the new bottom row alternates black
        // balls and numbers.
        Assert.Matches("^B[1-9]B[1-9]B[1-9]B$", Row(9));
        BlockTheSpawnColumn();
        string printed = Run("DownArrow", "click Share");
        Assert.Contains("Check out My New Score: " + Find<GameManager>().GameOverScore.text + "&", printed);
    }

    [Fact]
    public void LevelEightShortensThePreviewPastTwoHundredFiftyPoints()
    {
        StartLevel(8);
        Run("wait 9");
        ClearColumnsOfEights(2, 4);
        // Past 250 points the slot at index 2 is empty while index 1 still holds a ball.
        Assert.Equal(0, Preview[2].Number);
        Assert.NotEqual(0, Preview[1].Number);
    }

    [Fact]
    public void PowerUpsTurnTheFrontBallAndSpendTheHighestButton()
    {
        StartLevel(1);
        Run("click Thunder1");
        Assert.Equal((88, 1), (Preview[0].Number, Preview[0].BallStatus));
        // The Thunder1 button spends the highest slot still held, Thunder3.
        Assert.Equal(0, PlayerPrefs.GetInt("Thunder3"));
        Assert.False(Shown("Thunder3"));
        Run("click Thunder1", "click Crystal1");
        // While the front ball is already a thunder, further thunder and crystal clicks leave
        // Thunder2 and Crystal3 in place.
        Assert.True(Shown("Thunder2") && Shown("Crystal3"));
        Run(SwipeDown, "click Crystal2");
        Assert.Equal(88, Falling.Number);
        Assert.Equal(89, Preview[0].Number);
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Crystal3"), PlayerPrefs.GetInt("Crystal2")));
    }

    [Fact]
    public void PauseStopsTheFallUntilResumedAndExitLeaves()
    {
        StartLevel(1);
        Run("Escape");
        Assert.True(Shown("Resume"));
        int row = Falling.indRow;
        // While paused, neither time nor DownArrow moves the ball.
        Run("wait 2", "DownArrow");
        Assert.Equal(row, Falling.indRow);
        Run("Escape", "wait 1");
        Assert.False(Shown("Resume"));
        Assert.Equal(row + 1, Falling.indRow);
        Run("click Pause", "wait 1", "click Resume", "click Pause", "click Exit");
        Assert.Equal("LevelScene", Player.Scene);
    }

    [Fact]
    public void BlockedSpawnEndsTheGameWithCoinsAndAnAd()
    {
        PlayerPrefs.SetInt("Coins", 10);
        StartLevel(1);
        // Two clears give a score of 128, which the game-over screen shows.
        ClearColumnsOfEights(2, 2);
        BlockTheSpawnColumn();
        string printed = Run("DownArrow");
        Assert.Contains("Interstitial shown", printed);
        Assert.True(Shown("Continue"));
        Assert.Equal("128", Find<GameManager>().GameOverScore.text);
        Assert.Equal("+1 coins", Find<GameManager>().GameOverCoins.text);
        Assert.Equal(11, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("Ad shown: video", Run("G"));
        // With ADSVideo saved as 0, G brings no video ad.
        PlayerPrefs.SetInt("ADSVideo", 0);
        Assert.DoesNotContain("Ad shown", Run("G"));
        Run("Escape");
        Assert.Equal("LevelScene", Player.Scene);
    }

    [Theory]
    [InlineData("Continue", "LevelScene", 0)]
    [InlineData("Restart", "GameScene", 0)]
    [InlineData("Shop", "ShopScene", 0)]
    [InlineData("Share", "GameScene", 15)]
    [InlineData("Video", "GameScene", 15)]
    public void GameOverButtons(string button, string scene, int coins)
    {
        StartLevel(1);
        // A ball right under the spawn cell makes the first DownArrow land at the top and end the
        // game with score 0.
        Cell(1, 3).Number = 5;
        string printed = Run("DownArrow", "click " + button);
        Assert.Equal(scene, Player.Scene);
        Assert.Equal(coins, PlayerPrefs.GetInt("Coins"));
        if (button == "Share") Assert.Contains("Check out My New Score: 0", printed);
        // Restart reloads a fresh grid holding only the falling ball.
        if (button == "Restart") Assert.Equal(1, Count);
    }
}
