// The host's part of Unity's scene files, which are not written: one builder a scene, making the
// objects its scripts use with their fields wired. Missing art is a blank Sprite, AudioClip or Font.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Each key must match the name given to SceneManager.LoadScene or to Player.Load. A name
        // with no builder throws ArgumentException at the end of the frame that asked for it.
        // Registering a name again replaces its builder.
        Player.Register("HomeScene", Home);
        Player.Register("LevelScene", Level);
        Player.Register("HelpScene", Help);
        Player.Register("GameScene", Game);
        Player.Register("ScoreScene", Score);
        Player.Register("ShopScene", Shop);
        Player.Register("Benchmark03", Benchmark);
    }

    /// <summary>
    /// GameObject's constructor adds the object to Player.objects, so anything made inside a
    /// builder joins the scene being loaded. A null parent leaves the object a root, and Host.Show
    /// starts one listing from each root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        return made;
    }

    /// <summary>
    /// Player.loading is true while a builder runs, so AddComponent does not call Awake here.
    /// EndFrame calls Awake on the new non-prefab behaviours after the builder returns. Because of
    /// that, fields set after Make, such as home.ButtonMusicOn, are already wired when Awake runs.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// None of these buttons has a Text child, so Host's Label falls back to the object's name.
    /// That is the word to type after "click", for example "click Play".
    /// </summary>
    static Button Button(string name, UnityAction click, GameObject parent = null)
    {
        var button = Make<Button>(name, parent);
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// FindObjectsOfType skips an object that is inactive and everything under it. So Host cannot
    /// find a button inside a hidden panel until the panel is activated, and answers "No button
    /// Continue is shown".
    /// </summary>
    static GameObject Hidden(GameObject made)
    {
        made.SetActive(false);
        return made;
    }

    /// <summary>
    /// Of the three sources, only musicSource gets a clip. Host.Show prints "(soundtrack playing)"
    /// while musicSource.isPlaying is true. A scene load destroys this object unless its root has
    /// been kept.
    /// </summary>
    static void Sound()
    {
        var sound = Make<SoundManager>("SoundManager");
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.musicSource.clip = new AudioClip();
        sound.efxSource = sound.gameObject.AddComponent<AudioSource>();
        sound.efxSource2 = sound.gameObject.AddComponent<AudioSource>();
    }

    static void Home()
    {
        Sound();
        var home = Make<HomeManager>("HomeManager");
        Button("Play", home.PlayButtonHandler);
        Button("Music", home.MusicButtonHandler);
        // MusicOn is a root Button with no listener, so clicking it invokes nothing from here.
        home.ButtonMusicOn = Make<Button>("MusicOn");
        Button("Help", home.HelpButtonHandler);
        Button("Rate", home.ResetButtonHandler);
    }

    static void Level()
    {
        var levels = Make<LevelManager>("LevelManager");
        // Nine levels are made, with LevelText "1" to "9" and a blank sprite each.
        levels.LevelList = Enumerable.Range(1, 9).Select(n => new LevelManager.Level { LevelText = n.ToString(), ballImage = new Sprite() }).ToList();
        levels.ballPanel = Make("BallPanel").transform;
        var prefab = Make("LevelBall");
        // Live() leaves out every object whose root is a prefab. So neither this object nor its
        // children are listed by Host, awoken at the end of the load, or updated. They are used
        // only as the source for Instantiate.
        Player.MakePrefab(prefab);
        var ball = prefab.AddComponent<LevelBall>();
        prefab.AddComponent<Button>();
        prefab.AddComponent<Animator>();
        ball.LevelText = Make<Text>("LevelText", prefab);
        ball.BallImage = Make<Image>("BallImage", prefab);
        ball.ImageLock = Make<Image>("ImageLock", prefab).gameObject;
        // The stars start inactive. CopyTree copies the active flag, so each instantiated
        // LevelBall also starts with its stars hidden. Instantiate remaps LevelText, BallImage,
        // ImageLock and the stars to the copy's own children.
        ball.Star1 = Hidden(Make<Image>("Star1", prefab).gameObject);
        ball.Star2 = Hidden(Make<Image>("Star2", prefab).gameObject);
        ball.Star3 = Hidden(Make<Image>("Star3", prefab).gameObject);
        levels.levelBall = prefab;
        Button("Score", levels.ScoreButtonHandler);
        Button("Shop", levels.ShopButtonHandler);
        Button("Home", levels.HomeButtonHandler);
    }

    static void Help()
    {
        var help = Make<HelpManager>("HelpManager");
        Button("Play", help.PlayButtonHandler);
    }

    static void Game()
    {
        Sound();
        var holder = Make<BallStyleHolder>("BallStyleHolder");
        // This makes 19 styles: slots 0 to 15 carry the numbers 0 to 15, and slots 16 to 18 carry
        // 87, 88 and 89.
        holder.BallStyles = Enumerable.Range(0, 16).Concat(new[] { 87, 88, 89 })
            .Select(n => new BallStyleHolder.BallStyle { Number = n, ImageNumber = new Sprite() }).ToArray();
        // The grid is 10 rows by 7 columns, 70 game balls in all. Host.Show reads them back row by
        // row in column order. The preview gets three balls at row 0, columns 0 to 2, and there is
        // one level ball.
        for (int row = 0; row < 10; row++)
            for (int column = 0; column < 7; column++) Ball(GameBall.ballLocation.game, row, column);
        for (int column = 0; column < 3; column++) Ball(GameBall.ballLocation.preview, 0, column);
        Ball(GameBall.ballLocation.level, 0, 0);

        var tracker = Make<ScoreTracker>("ScoreTracker");
        tracker.ScoreMeshText = Make<TextMeshProUGUI>("Score", tracker.gameObject);
        tracker.HighScoreMeshText = Make<TextMeshProUGUI>("Best", tracker.gameObject);

        var game = Make<GameManager>("GameManager");
        // The game-over and pause panels start hidden. Their buttons, such as Continue, Restart
        // and Resume, become clickable only once something activates the panel.
        game.GameOverPanel = Hidden(Make("GameOverPanel"));
        game.GameOverScore = Make<TextMeshProUGUI>("GameOverScore", game.GameOverPanel);
        game.GameOverCoins = Make<TextMeshProUGUI>("GameOverCoins", game.GameOverPanel);
        Button("Continue", game.ContinueButtonHandler, game.GameOverPanel);
        Button("Restart", game.RestartButtonHandler, game.GameOverPanel);
        Button("Shop", game.ShopButton, game.GameOverPanel);
        Button("Share", game.ShareScoreFacebook, game.GameOverPanel);
        Button("Video", game.ShowRewardedAd, game.GameOverPanel);
        game.PausePanel = Hidden(Make("PausePanel"));
        Button("Resume", game.TogglePause, game.PausePanel);
        Button("Exit", game.ExitButtonHandler, game.PausePanel);
        // Pause and Resume call the same TogglePause handler.
        Button("Pause", game.TogglePause);
        // All three thunder buttons share one listener, and so do the three crystal buttons. The
        // handler gets no argument telling which one was clicked.
        game.ButtonThunder1 = Button("Thunder1", game.ThunderButton);
        game.ButtonThunder2 = Button("Thunder2", game.ThunderButton);
        game.ButtonThunder3 = Button("Thunder3", game.ThunderButton);
        game.ButtonCrystal1 = Button("Crystal1", game.CristalButton);
        game.ButtonCrystal2 = Button("Crystal2", game.CristalButton);
        game.ButtonCrystal3 = Button("Crystal3", game.CristalButton);
        // With the screen 1080 wide, integer division puts PanelLeft's centre at x 270 and
        // PanelRight's at x 810. Each panel is 540 wide and 1920 tall, centred at y 960. A tap at
        // x 300 gives |300 − 270| = 30 ≤ 270, so it falls in the left panel. Edges count, so x 540
        // lies in both.
        game.PanelLeft = Panel("PanelLeft", Screen.width / 4);
        game.PanelRight = Panel("PanelRight", Screen.width * 3 / 4);
        game.soundDeleteBall = new AudioClip();
        game.soundGenerateBall = new AudioClip();
        game.soundThunderBall = new AudioClip();
        game.soundCrystalBall = new AudioClip();
    }

    static void Ball(GameBall.ballLocation location, int row, int column)
    {
        // Host.Show finds these balls through FindObjectsOfType<GameBall> and places them by the
        // location, indRow and indCol set here.
        var ball = Make<GameBall>("GameBall");
        ball.location = location;
        ball.indRow = row;
        ball.indCol = column;
        ball.gameObject.AddComponent<Animator>();
        // TextMeshBall must be made before TextMeshBallScore. Host's Cell takes the first
        // TextMeshProUGUI in children, and only this one holds the ball's number.
        Make<TextMeshProUGUI>("TextMeshBall", ball.gameObject);
        Make<Image>("ImageBall", ball.gameObject);
        Make<TextMeshProUGUI>("TextMeshBallScore", ball.gameObject);
    }

    /// <summary>A panel covering half of the screen, the one centred at centreX.</summary>
    static GameObject Panel(string name, float centreX)
    {
        var panel = Make(name);
        // The cast holds only because GameObject always creates a RectTransform.
        var rect = (RectTransform)panel.transform;
        // position is the rectangle's centre, in screen pixels.
        rect.position = new Vector3(centreX, Screen.height / 2, 0);
        rect.sizeDelta = new Vector2(Screen.width / 2, Screen.height);
        return panel;
    }

    static void Score()
    {
        Make<ScoreManager>("ScoreManager");
        // There is one ButtonScore row for each of the nine levels. Only the level number is
        // filled in here; the best-score and date texts start empty.
        for (int level = 1; level <= 9; level++)
        {
            var row = Make<ButtonScore>("ButtonScore");
            row.textLevelNumber = Make<Text>("TextLevelNumber", row.gameObject);
            row.textLevelNumber.text = level.ToString();
            row.textBestScore = Make<Text>("TextBestScore", row.gameObject);
            row.textDateBestScore = Make<Text>("TextDateBestScore", row.gameObject);
            row.imageStar1 = Make<Image>("Star1", row.gameObject);
            row.imageStar2 = Make<Image>("Star2", row.gameObject);
            row.imageStar3 = Make<Image>("Star3", row.gameObject);
            row.imageCup = Make<Image>("Cup", row.gameObject);
        }
    }

    static void Shop()
    {
        var shop = Make<ShopManager>("ShopManager");
        shop.TotalCoins = Make<TextMeshProUGUI>("TotalCoins", shop.gameObject);
        // The keys become the button names to type after "click", for example "click NoAds".
        var handlers = new Dictionary<string, UnityAction>
        {
            ["Thunder1"] = shop.ButtonThunder1, ["Thunder2"] = shop.ButtonThunder2, ["Thunder3"] = shop.ButtonThunder3,
            ["Crystal1"] = shop.ButtonCrystal1, ["Crystal2"] = shop.ButtonCrystal2, ["Crystal3"] = shop.ButtonCrystal3,
            ["CoinsLow"] = shop.ButtonMoneyLow, ["CoinsMedium"] = shop.ButtonMoneyMedium, ["CoinsHigh"] = shop.ButtonMoneyHigh,
            ["Video"] = shop.ButtonShowRewardedAd, ["UnlockLevels"] = shop.ButtonUnlockLevel, ["NoAds"] = shop.ButtonNoAds,
            ["Restore"] = shop.RestorePurchases,
        };
        foreach (var pair in handlers) Button(pair.Key, pair.Value);
    }

    static void Benchmark()
    {
        var benchmark = Make<TMPro.Examples.Benchmark03>("Benchmark03");
        // Only a blank font is given. Its material is a fresh Material from Font's field
        // initializer.
        benchmark.TheFont = new Font();
    }
}
