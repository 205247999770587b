/*
 * Runs one play session of a falling-ball number puzzle on a 10-row by 7-column grid of GameBall
 * cells, where a cell Number of 0 means empty. Start reads the chosen level from PlayerPrefs,
 * binds the scene's balls into the grid and a three-slot preview queue, and lets LevelRules
 * pre-fill the grid before the first Generate. Each frame, Update turns keys and touches into
 * one-cell moves of the ball flagged moving. When that ball lands, the match and sum checks clear
 * cells and add score, and Generate feeds the next preview ball into cell [0,3], or ends the game
 * if that cell is taken. Game over pays coins into PlayerPrefs and shows an ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public TextMeshProUGUI GameOverScore; // TextMeshProUGUI component that holds text of Game Over Score
    public GameObject GameOverPanel; // GameOver Panel
    public GameObject PausePanel; // Pause Panel
    public TextMeshProUGUI GameOverCoins; // TextMeshProUGUI component that holds the free coins rewarded
    public Button ButtonThunder1; // First Button Thunder to use (when click it, becomes the first)
    public Button ButtonThunder2; // Second Button Thunder to use (when click it, becomes the first)
    public Button ButtonThunder3; // Third Button Thunder to use (when click it, becomes the second)
    public Button ButtonCrystal1; // First Button Cristal to use (when click it, becomes the first)
    public Button ButtonCrystal2; // Second Button Cristal to use (when click it, becomes the first)
    public Button ButtonCrystal3; // Third Button Cristal to use (when click it, becomes the second)
    public AudioClip soundDeleteBall; // Sound when balls delete
    public AudioClip soundGenerateBall; // Sound when new ball Generate
    public AudioClip soundThunderBall; // Sound when the thunder ball is used in game
    public AudioClip soundCrystalBall; // Sound when the crystal ball is used in game

    /// <summary>
    /// Static so that the field initializer of AllGameBalls, which cannot read instance fields, can
    /// use it as an array size.
    /// </summary>
    private static int h = 10; // number of rows in the game
    private static int w = 7; // number of columns in the game
    /// <summary>
    /// Indexed [row, column] with row 0 at the top: Generate spawns into row 0 and falls increase
    /// the row index. Every rule method reads and writes these cells directly.
    /// </summary>
    private GameBall[,] AllGameBalls = new GameBall[h, w]; // Matrix rep. all game balls
    /// <summary>
    /// One row of three slots. Slot [0,0] is the next ball to drop and [0,2] the most recently
    /// rolled one.
    /// </summary>
    private GameBall[,] AllPreviewGameBalls = new GameBall[1, 3]; // Matrix rep. all preview game balls

    /// <summary>
    /// Compared with Time.time in Update, and reset after each downward step, whether it came from
    /// the timer or the down arrow.
    /// </summary>
    private float lastFall = 0; // time when last fall, the piece automatically move down
    /// <summary>
    /// Changed during play only by the level 5 branch of Generate.
    /// </summary>
    private float periodLastFall = 0.9f; // define the period when the ball auto move down during one level
    private bool pause = false; // mode for pause game state

    /// <summary>
    /// Counts down once per Generate in levels 4, 5, 8 and 9. Starting from 20, the first 87 ball
    /// is queued on the 21st Generate, because the counter must drop below 0.
    /// </summary>
    private int counterBlackBall = 20; // counter for black ball in Level 4,5,8,9
    private int currentLevel; // Level selected when play start
    /// <summary>
    /// Separate from ScoreTracker's total: level 6 resets this value to 0 while the total keeps
    /// growing, and the level rules in Generate read only this value.
    /// </summary>
    private int currentScore = 0; // Score of the current game
    private int prev1 = -1; // Memory for the previous ball generated from the First priority
    private int prev2 = -1; // Memory for the previous ball generated from the Second priority
    private int prev3 = -1; // Memory for the previous ball generated from the Third priority

    private int CoinsRewardedVideo = 15; // Free coins rewarded after a Video AD
    private int CoinsRewardedShareFB = 15; // Free coins rewarded sharing on facebook
    
    Vector2 touchOrigin = -Vector2.one; // Used to store location of screen touch origin
    private Vector3 fp; // First touch position value
    private Vector3 lp; // Last touch position value
    /// <summary>
    /// Set in Start to 5% of the screen height in pixels. It is used both as the minimum swipe
    /// length and, divided by 10, as the tap tolerance.
    /// </summary>
    float dragDistance; // Minimum distance for a swipe to be registered
    public GameObject PanelLeft; // Panel on the left of the game, tapped to move left
    public GameObject PanelRight; // Panel on the right of the game, tapped to move right
    private RectTransform rectPanelLeft; // Rect of the panel left
    private RectTransform rectPanelRight; // Rect of the panel right

    private string FBAppID = "YOUR_FACEBOOK_APP_ID"; // Facebook App ID for Share on Facebook
    private string FBlink = "https://store.example/apps/ballgame"; // Facebook link shared
    private string FBcaption = "Check out My New Score: "; // Facebook caption of the post
    private string FBdescription = "Enjoy Fun, free games! Challenge yourself or share with friends. Fun and easy to use game."; // Facebook description of the post

    /// <summary>
    /// Created and loaded by RequestInterstitial at the end of Start. GameOver shows it only if
    /// loading has finished by then.
    /// </summary>
    private InterstitialAd interstitial; // Google AdMob interstitial object

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Game Manager. The selected level is: " + PlayerPrefs.GetString("LevelSelected"));
        // int.Parse throws if the stored level string is not an integer, which stops Start before
        // any ball is bound.
        currentLevel = int.Parse(PlayerPrefs.GetString("LevelSelected"));
        SoundManager.instance.PlaySoundtrack(0);

        // Make an array of balls on the GameObject
        GameBall[] allGameBalls = FindObjectsOfType<GameBall>();
        // Extract from the array all the balls present on preview, game panel or level panel
        foreach (GameBall gameBall in allGameBalls)
        {
            // Check gameBallState
            switch (gameBall.location)
            {
                // The level indicator ball just displays the level number.
                case GameBall.ballLocation.level:
                    gameBall.Number = currentLevel;
                    break;
                // Every preview slot and every grid cell must be matched by a scene ball with
                // those indices, because later loops read all of them with no null checks.
                case GameBall.ballLocation.preview:
                    // The integer overload of Random.Range excludes its upper bound, so this gives
                    // 1 to 9. The same holds for every Range(1, 10) below.
                    gameBall.Number = Random.Range(1, 10);
                    AllPreviewGameBalls[gameBall.indRow, gameBall.indCol] = gameBall;
                    break;
                case GameBall.ballLocation.game:
                    // Grid cells start empty and unscored whatever their values were in the scene.
                    gameBall.Number = 0;
                    gameBall.Score = 0;
                    AllGameBalls[gameBall.indRow, gameBall.indCol] = gameBall;
                    break;
                default:
                    Debug.LogError("Check the GameBallState that you passed!");
                    break;
            }
        }
        // Must run after the loop above, because it fills AllGameBalls and ends by calling
        // Generate, which reads the preview slots.
        LevelRules(currentLevel);

        ThunderCrystalButtonLoading();

        // Swipe on TouchScreen
        dragDistance = (Screen.height * 5) / 100;
        // Rects of the two side panels. Update uses them to decide whether a tap moves the ball
        // left or right.
        rectPanelLeft = PanelLeft.GetComponent<RectTransform>();
        rectPanelRight = PanelRight.GetComponent<RectTransform>();

        // Setup Google Admob
        RequestInterstitial();
    }

    /// <summary>
    /// Moves the head of the preview queue into spawn cell [0,3], marks it moving, shifts the queue
    /// forward and appends a freshly rolled number. Level rules may first change that number, its
    /// status, the fall speed or the queue length. It is called after every landing in
    /// MakeOneMoveDown, once when play starts, and by the G key. When [0,3] is still occupied, the
    /// game ends instead.
    /// </summary>
    void Generate() 
    {
        // The sound plays before the occupancy test, so it is also heard on the call that ends the
        // game.
        SoundManager.instance.PlaySingle2(soundGenerateBall);
        if (AllGameBalls[0,3].Number == 0) // if can insert a new ball in the top of column 4 (otherwise Game Over)
        {
            int numberPreview = Random.Range(1, 10);
            // Status 0 is used unless a level rule picks another value.
            int ballStatusPreview = 0;
            switch (currentLevel)
            {
                case 3:
                    // Level 3 gives each new ball a status of 1 or 2.
                    ballStatusPreview = Random.Range(1, 3);
                    break;
                case 4:
                    counterBlackBall--;
                    // Level 4 queues an 87 ball with status 1 whenever the counter goes negative.
                    // Resetting to 12 means the next one comes 13 generates later.
                    if (counterBlackBall < 0) { numberPreview = 87; ballStatusPreview = 1; counterBlackBall = 12; }
                    break;
                case 5:
                    counterBlackBall--;
                    if (counterBlackBall < 0) { numberPreview = 87; ballStatusPreview = 1; counterBlackBall = 18; }
                    
                    // Level 5 cycles the fall period on every 1000 points of score. For example, a
                    // score of 1320 gives 320, which falls in the 250–500 band, so the period is
                    // 0.7 s. The bands are 0.9, 0.7, 0.9 and 0.5 s.
                    if ((currentScore % 1000 >= 0) & (currentScore % 1000 < 250)) { periodLastFall = 0.9f; }
                    if ((currentScore % 1000 >= 250) & (currentScore % 1000 < 500)) { periodLastFall = 0.7f; }
                    if ((currentScore % 1000 >= 500) & (currentScore % 1000 < 700)) { periodLastFall = 0.9f; }
                    if ((currentScore % 1000 >= 700)) { periodLastFall = 0.5f; }
                    break;
                case 6:
                    // Level 6 rolls a status from 1 to 9 for every new ball.
                    ballStatusPreview = Random.Range(1, 10);
                    // Each time the level score passes 250, the grid is pushed up one row with a
                    // fresh bottom row, and the score starts counting again from 0.
                    if(currentScore > 250)
                    {
                        currentScore = 0;
                        FillLastRowBlackBall();
                        // The push may lift a ball into the spawn cell, which then ends the run.
                        if (AllGameBalls[0, 3].Number != 0) { Debug.Log("Game Over"); GameOver(); return; }
                    }
                    break;
                case 7:
                    // Level 7 widens the number range as the score grows. For example, at a score
                    // of 700 this becomes Range(1, 12), which gives 1 to 11. The bands cover every
                    // score from 0 up, so exactly one of them applies.
                    if ((currentScore >= 0) & (currentScore < 300)) { numberPreview = Random.Range(1, 10); }
                    if ((currentScore >= 300) & (currentScore < 600)) { numberPreview = Random.Range(1, 10+1); }
                    if ((currentScore >= 600) & (currentScore < 1100)) { numberPreview = Random.Range(1, 10 + 2); }
                    if ((currentScore >= 1100) & (currentScore < 1600)) { numberPreview = Random.Range(1, 10 + 3); }
                    if ((currentScore >= 1600) & (currentScore < 2200)) { numberPreview = Random.Range(1, 10 + 4); }
                    if ((currentScore >= 2200) & (currentScore < 2900)) { numberPreview = Random.Range(1, 10 + 5); }
                    if (currentScore >= 2900) { numberPreview = Random.Range(1, 10 + 6); }
                    break;
                case 8:
                    counterBlackBall--;
                    // Level 8 uses the same 87-ball countdown with a 19-generate interval after
                    // the first. It then shrinks the preview queue by bands of score mod 1000, and
                    // does its own spawn and shift, because the shared block below is skipped for
                    // this level.
                    if (counterBlackBall < 0) { numberPreview = 87; ballStatusPreview = 1; counterBlackBall = 18;}

                    // Caso 0-250
                    if ((currentScore % 1000 >= 0) & (currentScore % 1000 < 250)) 
                    {
                        // Full three-slot queue below 250. If an earlier band left empty slots
                        // (Number 0), all three are refilled with fresh numbers before the shift,
                        // so a 0 never drops.
                        if (AllPreviewGameBalls[0,0].Number == 0 || AllPreviewGameBalls[0, 1].Number == 0 || AllPreviewGameBalls[0, 2].Number == 0)
                        {
                            AllPreviewGameBalls[0, 0].Number = Random.Range(1, 10);
                            AllPreviewGameBalls[0, 1].Number = Random.Range(1, 10);
                            AllPreviewGameBalls[0, 2].Number = Random.Range(1, 10);
                        }
                        // Only one of the four band blocks runs per call, because they test the
                        // same unchanged score against ranges that do not overlap.
                        AllGameBalls[0, 3].Number = AllPreviewGameBalls[0, 0].Number;
                        AllGameBalls[0, 3].BallStatus = AllPreviewGameBalls[0, 0].BallStatus;
                        AllGameBalls[0, 3].moving = true;
                        AllPreviewGameBalls[0, 0].Number = AllPreviewGameBalls[0, 1].Number;
                        AllPreviewGameBalls[0, 0].BallStatus = AllPreviewGameBalls[0, 1].BallStatus;
                        AllPreviewGameBalls[0, 1].Number = AllPreviewGameBalls[0, 2].Number;
                        AllPreviewGameBalls[0, 1].BallStatus = AllPreviewGameBalls[0, 2].BallStatus;
                        AllPreviewGameBalls[0, 2].Number = numberPreview;
                        AllPreviewGameBalls[0, 2].BallStatus = ballStatusPreview;

                    }
                    // Caso 250-500
                    if ((currentScore % 1000 >= 250) & (currentScore % 1000 < 500)) 
                    {
                        // From 250 to 500 the queue holds two balls, and slot [0,2] is blanked.
                        AllGameBalls[0, 3].Number = AllPreviewGameBalls[0, 0].Number;
                        AllGameBalls[0, 3].BallStatus = AllPreviewGameBalls[0, 0].BallStatus;
                        AllGameBalls[0, 3].moving = true;
                        AllPreviewGameBalls[0, 0].Number = AllPreviewGameBalls[0, 1].Number;
                        AllPreviewGameBalls[0, 0].BallStatus = AllPreviewGameBalls[0, 1].BallStatus;
                        AllPreviewGameBalls[0, 1].Number = numberPreview;
                        AllPreviewGameBalls[0, 1].BallStatus = ballStatusPreview;
                        AllPreviewGameBalls[0, 2].Number = 0;
                    }
                    // Caso 500-700
                    if ((currentScore % 1000 >= 500) & (currentScore % 1000 < 700)) 
                    {
                        // From 500 to 700 only slot [0,0] is kept.
                        AllGameBalls[0, 3].Number = AllPreviewGameBalls[0, 0].Number;
                        AllGameBalls[0, 3].BallStatus = AllPreviewGameBalls[0, 0].BallStatus;
                        AllGameBalls[0, 3].moving = true;
                        AllPreviewGameBalls[0, 0].Number = numberPreview;
                        AllPreviewGameBalls[0, 0].BallStatus = ballStatusPreview;
                        AllPreviewGameBalls[0, 1].Number = 0;
                        AllPreviewGameBalls[0, 2].Number = 0;
                    }
                    // Caso 700-1000
                    if ((currentScore % 1000 >= 700)) 
                    {
                        // From 700 up there is no preview: the rolled number goes straight into
                        // the spawn cell and all slots are blanked.
                        AllGameBalls[0, 3].Number = numberPreview;
                        AllGameBalls[0, 3].moving = true;
                        AllPreviewGameBalls[0, 0].Number = 0;
                        AllPreviewGameBalls[0, 1].Number = 0;
                        AllPreviewGameBalls[0, 2].Number = 0;
                    }

                    break;

                case 9:
                    counterBlackBall--;
                    // Level 9 keeps only the 87-ball countdown, with a 19-generate interval after
                    // the first.
                    if (counterBlackBall < 0) { numberPreview = 87; ballStatusPreview = 1;counterBlackBall = 18;}
                    break;

                default:
                    break;
            }

            // Shared spawn for all levels except 8. Each slot's Number and BallStatus both move
            // one step toward [0,0], and the new roll enters at [0,2].
            if (currentLevel != 8)
            {
                AllGameBalls[0, 3].Number = AllPreviewGameBalls[0, 0].Number;
                AllGameBalls[0, 3].BallStatus = AllPreviewGameBalls[0, 0].BallStatus;
                AllGameBalls[0, 3].moving = true;

                AllPreviewGameBalls[0, 0].Number = AllPreviewGameBalls[0, 1].Number;
                AllPreviewGameBalls[0, 1].Number = AllPreviewGameBalls[0, 2].Number;
                AllPreviewGameBalls[0, 2].Number = numberPreview;

                AllPreviewGameBalls[0, 0].BallStatus = AllPreviewGameBalls[0, 1].BallStatus;
                AllPreviewGameBalls[0, 1].BallStatus = AllPreviewGameBalls[0, 2].BallStatus;
                AllPreviewGameBalls[0, 2].BallStatus = ballStatusPreview;
                
            }
        }
        else
        {
            // Reached when a ball already sits in the spawn cell, so there is no room for the next
            // ball.
            Debug.Log("Game Over");
            GameOver();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keyboard - G - Generate a new ball
        if (Input.GetKeyDown(KeyCode.G))
        {
            // The G key is not gated by pause or by the game-over panel, and pressing it skips the
            // other keyboard checks for that frame.
            Generate();
        }
        else
        {
            // Keyboard - Arrows - Automatic Fall  
            if ((Input.GetKeyDown(KeyCode.DownArrow) || (Time.time - lastFall) >= periodLastFall) && !pause && !GameOverPanel.activeInHierarchy)
            {
                // Mode 0 moves the ball a single cell. The down arrow and the timer share this
                // branch, and both restart the timer. Pause and the game-over panel freeze the
                // fall.
                MakeOneMoveDown(0);
                lastFall = Time.time;
            }
            // Keyborad - Arrows - Left
            else if (Input.GetKeyDown(KeyCode.LeftArrow) && !pause)
            {
                // Left and right moves are gated only by pause.
                MakeOneMoveLeft();
            }
            // Keyboard - Arrows - Right
            else if (Input.GetKeyDown(KeyCode.RightArrow) && !pause)
            {
                MakeOneMoveRight();
            }
            // Keyboard - Esc
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Before game over, Escape toggles pause; once the game-over panel is up, Escape
                // returns to the level scene.
                if (!GameOverPanel.activeInHierarchy)
                {
                    TogglePause();
                }
                else
                {
                    SceneManager.LoadScene("LevelScene");
                }
            }
        }

        // If it is the movement on the mobile screen
        if (Input.touchCount > 0) //check input within the frame
        {
            // Only the first touch is tracked. fp and lp persist across frames, so a gesture is
            // measured from its Began to its Ended frame.
            Touch touch = Input.GetTouch(0);

            // Check for swipe
            if (touch.phase == TouchPhase.Began)
            {
                // First touch position
                fp = touch.position;
                // Last touch position (same as first touch position, so player doesn't have to touch screen for down swipe)
                lp = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved) // update the last position based on how they move
            {
                // Keeps the latest position while the finger moves, so that Ended compares against
                // an up-to-date point.
                lp = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended) //check if the finger is removed from the screen
            {
                lp = touch.position;

                // Screen y grows upward, so lp.y < fp.y means a downward swipe. With a
                // 1920-pixel-high screen, dragDistance is 96: a swipe must travel more than 96
                // pixels down, and a tap must move less than 9.6 pixels on either axis.
                if (!pause)
                {
                    // Check if Vertical swipe (DOWN)
                    if (Mathf.Abs(lp.y - fp.y) > dragDistance && lp.y < fp.y)
                    {
                        // Mode 1 drops the ball all the way until it lands, within this one call.
                        MakeOneMoveDown(1);
                    }
                    // Check for a single tap for Left or Right
                    else if (Mathf.Abs(lp.y - fp.y) < dragDistance / 10 || Mathf.Abs(lp.x - fp.x) < dragDistance / 10)
                    {
                        // Check if Left or Right based on the tapped panel
                        if (RectTransformUtility.RectangleContainsScreenPoint(rectPanelLeft, touch.position))
                            MakeOneMoveLeft();

                        // The two panels are tested independently, so a point inside both would
                        // move the ball left and then right.
                        if (RectTransformUtility.RectangleContainsScreenPoint(rectPanelRight, touch.position))
                            MakeOneMoveRight();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans column by column, top to bottom, for the moving ball. If the cell below is empty, the
    /// ball's Number and BallStatus are copied down and the moving flag follows. In mode 0 the scan
    /// then stops. In mode 1 the inner loop reaches the moved ball again at the next row, so it
    /// keeps falling. For example, from [0,3] down an empty column it passes rows 1 through 9 and
    /// lands in one call. On landing, the cell's effects are resolved and Generate spawns the next
    /// ball.
    /// </summary>
    private void MakeOneMoveDown(int mode)
    {
        bool stopFall = false;
        for (int j = 0; j < w && !stopFall; j++)
        {
            for (int i = 0; i < h && !stopFall; i++)
            {
                if (AllGameBalls[i, j].moving)
                {
                    // The bottom row counts as a landing, and the test also keeps i + 1 within
                    // bounds for the lookup below.
                    if (i + 1 == h) // Check Bottom of the Panel
                    {
                        AllGameBalls[i, j].moving = false;

                        // 88 is the number ThunderButton places in the preview. Landing it clears
                        // the rest of its column.
                        if (AllGameBalls[i, j].Number == 88)
                        {
                            DeleteColumnThunder(i, j);
                        }else if (AllGameBalls[i, j].Number == 89) 
                        {
                            // 89 is the number CristalButton places in the preview. Landing it
                            // removes its whole row.
                            DeleteRowCristal(i, j);
                        }
                        else if (!CheckSameRow(i, j) && !CheckSameColumn(i, j) && !CheckSumRow(i, j))
                        {
                            // The && chain stops at the first check that clears something, so at
                            // most one kind of match is applied per landing. The checks run in a
                            // fixed order: same row, same column, sum along the row, then sum down
                            // the column.
                            CheckSumColumn(i, j);
                        }
                        Generate();
                        stopFall = true;
                        // Needed because the inner loop would otherwise read AllGameBalls[i + 1,
                        // j] past the last row.
                        break;
                    }

                    // The landed ball is the only cell reset here. Generate then sets a new moving
                    // ball, so exactly one ball is moving after each landing.
                    if (AllGameBalls[i + 1, j].Number == 0)
                    {
                        // Progress animation
                        AllGameBalls[i + 1, j].Number = AllGameBalls[i, j].Number;
                        AllGameBalls[i + 1, j].BallStatus = AllGameBalls[i, j].BallStatus;
                        AllGameBalls[i, j].Number = 0;
                        AllGameBalls[i, j].BallStatus = 0;

                        AllGameBalls[i + 1, j].moving = true;
                        AllGameBalls[i, j].moving = false;

                        if(mode == 0) { stopFall = true; }
                    }
                    else
                    {
                        // Landing on an occupied cell resolves exactly as a landing on the bottom
                        // row does.
                        AllGameBalls[i, j].moving = false;

                        if (AllGameBalls[i, j].Number == 88)
                        {
                            DeleteColumnThunder(i, j);
                        }
                        else if (AllGameBalls[i, j].Number == 89)
                        {
                            DeleteRowCristal(i, j);
                        }
                        else if (!CheckSameRow(i, j) && !CheckSameColumn(i, j) && !CheckSumRow(i, j))
                        {
                            CheckSumColumn(i, j);
                        }

                        Generate();
                        stopFall = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans columns left to right for the moving ball and shifts it one cell left only if that
    /// cell is empty. A ball in column 0 or next to an occupied cell stays put. The target column
    /// has already been scanned, so the ball is not found a second time.
    /// </summary>
    private void MakeOneMoveLeft()
    {
        bool blockMove = false;
        for (int j = 0; j < w && !blockMove; j++)
        {
            for (int i = 0; i < h && !blockMove; i++)
            {
                if (AllGameBalls[i, j].moving)
                {
                    if (j == 0) // Check Left of the Panel
                    {
                        // The ball is at the left wall, so no move is possible and the scan stops.
                        blockMove = true;
                        break;
                    }
                    if (AllGameBalls[i, j - 1].Number == 0)
                    {
                        // Progress animation
                        AllGameBalls[i, j - 1].Number = AllGameBalls[i, j].Number;
                        AllGameBalls[i, j - 1].BallStatus = AllGameBalls[i, j].BallStatus;
                        AllGameBalls[i, j].Number = 0;
                        AllGameBalls[i, j].BallStatus = 0;

                        AllGameBalls[i, j - 1].moving = true;
                        AllGameBalls[i, j].moving = false;

                        // Ends the scan after a single step, so one press moves the ball one
                        // column.
                        blockMove = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of MakeOneMoveLeft for the right side, using the same column-by-column scan.
    /// </summary>
    private void MakeOneMoveRight()
    {
        bool blockMove = false;
        for (int j = 0; j < w && !blockMove; j++)
        {
            for (int i = 0; i < h && !blockMove; i++)
            {
                if (AllGameBalls[i, j].moving)
                {
                    if (j + 1 == w) // Check Right of the Panel
                    {
                        blockMove = true;
                        break;
                    }
                    if (AllGameBalls[i, (j + 1)].Number == 0)
                    {
                        // Progress animation
                        AllGameBalls[i, j + 1].Number = AllGameBalls[i, j].Number;
                        AllGameBalls[i, j + 1].BallStatus = AllGameBalls[i, j].BallStatus;
                        AllGameBalls[i, j].Number = 0;
                        AllGameBalls[i, j].BallStatus = 0;

                        AllGameBalls[i, j + 1].moving = true;
                        AllGameBalls[i, j].moving = false;

                        // Required here: the ball has just moved into column j + 1, which the scan
                        // has not reached yet. Without the stop, the scan would find it again and
                        // slide it to the wall in one press.
                        blockMove = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows each of the six power-up buttons according to its PlayerPrefs flag. A missing key is
    /// first created as 1, meaning available, and 0 hides the button. Save writes any keys just
    /// created.
    /// </summary>
    private void ThunderCrystalButtonLoading()
    {
        #region Thunder

        if (!PlayerPrefs.HasKey("Thunder1"))
            PlayerPrefs.SetInt("Thunder1", 1);
        if (PlayerPrefs.GetInt("Thunder1") == 0)
            ButtonThunder1.gameObject.SetActive(false);
        else
            ButtonThunder1.gameObject.SetActive(true);

        if (!PlayerPrefs.HasKey("Thunder2"))
            PlayerPrefs.SetInt("Thunder2", 1);
        if (PlayerPrefs.GetInt("Thunder2") == 0)
            ButtonThunder2.gameObject.SetActive(false);
        else
            ButtonThunder2.gameObject.SetActive(true);

        if (!PlayerPrefs.HasKey("Thunder3"))
            PlayerPrefs.SetInt("Thunder3", 1);
        if (PlayerPrefs.GetInt("Thunder3") == 0)
            ButtonThunder3.gameObject.SetActive(false);
        else
            ButtonThunder3.gameObject.SetActive(true);
        #endregion
        #region Cristal

        if (!PlayerPrefs.HasKey("Crystal1"))
            PlayerPrefs.SetInt("Crystal1", 1);
        if (PlayerPrefs.GetInt("Crystal1") == 0)
            ButtonCrystal1.gameObject.SetActive(false);
        else
            ButtonCrystal1.gameObject.SetActive(true);

        if (!PlayerPrefs.HasKey("Crystal2"))
            PlayerPrefs.SetInt("Crystal2", 1);
        if (PlayerPrefs.GetInt("Crystal2") == 0)
            ButtonCrystal2.gameObject.SetActive(false);
        else
            ButtonCrystal2.gameObject.SetActive(true);

        if (!PlayerPrefs.HasKey("Crystal3"))
            PlayerPrefs.SetInt("Crystal3", 1);
        if (PlayerPrefs.GetInt("Crystal3") == 0)
            ButtonCrystal3.gameObject.SetActive(false);
        else
            ButtonCrystal3.gameObject.SetActive(true);

        #endregion
        // ThunderButton and CristalButton only set these keys, so the write here also persists
        // their defaults before any button is used.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the interstitial if it has finished loading, otherwise falls back to a Unity Ads
    /// video. It then switches the soundtrack, shows the total score, and pays coins at one per 100
    /// points using integer division. For example, a score of 250 gives 2 coins. Activating
    /// GameOverPanel stops the automatic fall and makes TogglePause and Escape behave as game-over
    /// controls.
    /// </summary>
    private void GameOver()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            ShowNotRewardedAd();
        }

        SoundManager.instance.PlaySoundtrack(1);
        GameOverScore.text = ScoreTracker.Instance.Score.ToString();
        // Uses ScoreTracker's total, not currentScore, so the level 6 resets do not reduce the
        // reward.
        int coinsRewarded = ScoreTracker.Instance.Score / 100;
        GameOverCoins.text = "+" + coinsRewarded.ToString() + " coins";
        // The first award creates the key; later awards add to the stored balance.
        if (!PlayerPrefs.HasKey("Coins"))
        {
            PlayerPrefs.SetInt("Coins", coinsRewarded);
        }
        else
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + coinsRewarded);
        }
        GameOverPanel.SetActive(true);
    }

    public void ContinueButtonHandler()
    {
        SceneManager.LoadScene("LevelScene");
    }
    public void ShopButton()
    {
        SceneManager.LoadScene("ShopScene");
    }

    /// <summary>
    /// Reloading the scene runs Start again, which rereads LevelSelected and rebuilds all grid
    /// state from scratch.
    /// </summary>
    public void RestartButtonHandler()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void ExitButtonHandler()
    {
        SceneManager.LoadScene("LevelScene");
    }

    /// <summary>
    /// Has no effect after game over. While paused, the fall, the arrow moves and touch input stop,
    /// and the soundtrack switches to track 1.
    /// </summary>
    public void TogglePause()
    {
        if (!GameOverPanel.activeInHierarchy)
        {
            pause = !pause;
            PausePanel.SetActive(pause);
            if (pause==true)
            {
                SoundManager.instance.PlaySoundtrack(1);
            }
            else
            {
                SoundManager.instance.PlaySoundtrack(0);
            }
        }
    }

    /// <summary>
    /// Replaces the next ball in the preview with an 88 of status 1, spending the highest-numbered
    /// active thunder button first and storing 0 for it in PlayerPrefs. The number that was in slot
    /// [0,0] is discarded.
    /// </summary>
    public void ThunderButton()
    {
        // Refuses while slot [0,0] already holds an 88 or 89, so only one special ball can be
        // queued at a time.
        if (AllPreviewGameBalls[0, 0].Number != 88 && AllPreviewGameBalls[0, 0].Number != 89)
        {
            if (ButtonThunder3.IsActive())
            {
                ButtonThunder3.gameObject.SetActive(false);
                PlayerPrefs.SetInt("Thunder3", 0);
                AllPreviewGameBalls[0, 0].Number = 88;
                AllPreviewGameBalls[0, 0].BallStatus = 1;
            }
            else if (ButtonThunder2.IsActive())
            {
                ButtonThunder2.gameObject.SetActive(false);
                PlayerPrefs.SetInt("Thunder2", 0);
                AllPreviewGameBalls[0, 0].Number = 88;
                AllPreviewGameBalls[0, 0].BallStatus = 1;
            }
            else if (ButtonThunder1.IsActive())
            {
                ButtonThunder1.gameObject.SetActive(false);
                PlayerPrefs.SetInt("Thunder1", 0);
                AllPreviewGameBalls[0, 0].Number = 88;
                AllPreviewGameBalls[0, 0].BallStatus = 1;
            }
            else
            {
                Debug.Log("No more Thunder to use");
            }
        }
    }

    /// <summary>
    /// Same as ThunderButton but queues an 89, spending the crystal buttons from 3 down to 1.
    /// </summary>
    public void CristalButton()
    {
        if (AllPreviewGameBalls[0, 0].Number != 88 && AllPreviewGameBalls[0, 0].Number != 89)
        {
            if (ButtonCrystal3.IsActive())
            {
                ButtonCrystal3.gameObject.SetActive(false);
                PlayerPrefs.SetInt("Crystal3", 0);
                AllPreviewGameBalls[0, 0].Number = 89;
                AllPreviewGameBalls[0, 0].BallStatus = 1;
            }
            else if (ButtonCrystal2.IsActive())
            {
                ButtonCrystal2.gameObject.SetActive(false);
                PlayerPrefs.SetInt("Crystal2", 0);
                AllPreviewGameBalls[0, 0].Number = 89;
                AllPreviewGameBalls[0, 0].BallStatus = 1;
            }
            else if (ButtonCrystal1.IsActive())
            {
                ButtonCrystal1.gameObject.SetActive(false);
                PlayerPrefs.SetInt("Crystal1", 0);
                AllPreviewGameBalls[0, 0].Number = 89;
                AllPreviewGameBalls[0, 0].BallStatus = 1;
            }
            else
            {
                Debug.Log("No more Crystal to use");
            }
        }
    }

    /// <summary>
    /// Builds the feed-dialog query by plain string concatenation, with the current total score
    /// appended to the caption. The share reward is added as soon as the dialog opens; nothing here
    /// waits for a post to complete. If Coins is missing, GetInt returns 0.
    /// </summary>
    public void ShareScoreFacebook()
    {
        Application.OpenURL("https://www.facebook.com/dialog/feed?" + "app_id=" + FBAppID + "&link=" + FBlink + "&caption=" + FBcaption+ScoreTracker.Instance.Score + "&description=" + FBdescription);
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinsRewardedShareFB);
    }

    #region CheckAndDelete

    /// <summary>
    /// The run length needed equals the ball's number: a 3 needs three 3s side by side, and a 4
    /// needs four. The whole row is scanned, so the run does not have to include the landed ball.
    /// Numbers above 7 can never match in a 7-wide row. A landed 1 skips the loop entirely, so 1s
    /// never match.
    /// </summary>
    private bool CheckSameRow(int iRow, int jColumn) // find 3 or more balls of the same number in a row
    {
        int numRow; int j; int count = 0; int jStartDelete = -1; int jEndDelete = -1;
        numRow = AllGameBalls[iRow, jColumn].Number;
        for (j = 0; j < w && numRow != 1; j++)
        {
            // Check if the ball has the same number on the left of the same row
            if (AllGameBalls[iRow, j].Number == numRow)
            {
                count++;
                // The run of count equal balls ends at j; a gap resets count, so the clear never
                // takes in a different ball.
                if (count >= numRow) { jEndDelete = j; jStartDelete = j - count + 1; }
            }
            else
            {
                count = 0;
            }
        }
        // Any run long enough for a number of 2 or more ends at column 1 or later, so this test
        // means a match was recorded.
        if (jEndDelete > 0) 
        {
            Debug.Log("Cancellare le palline alla riga " + iRow + " dalla colonna " + jStartDelete + " alla colonna " + jEndDelete);            
            // Scores the number squared regardless of the run's length. For example, three 3s
            // score 9, and four 3s also score 9.
            UpdateScore(numRow* numRow, iRow, jColumn);
            DeleteRow(iRow, jStartDelete, jEndDelete);
            // Runs after DeleteRow has shifted the cells above down, so it inspects the cells in
            // their new positions.
            DeleteRowBlackBall(iRow, jStartDelete, jEndDelete);
            return true; 
        }
        else { return false; }
    }

    /// <summary>
    /// Removes one cell per column in the range by shifting the column above it down one step. The
    /// walk stops after copying the first empty cell, as nothing above it needs to move. For
    /// example, with balls in rows 7–9 and row 8 cleared, row 8 takes row 7's ball and row 7 takes
    /// row 6's 0. The moving flags are not shifted.
    /// </summary>
    private void DeleteRow(int iRow, int jStartDelete, int jEndDelete)
    {
        SoundManager.instance.PlaySingle(soundDeleteBall);

        for (int j = jStartDelete; j <= jEndDelete; j++)
        {
            int i = iRow;
            for (; i > 0; i--)
            {
                // Progress animation
                AllGameBalls[i, j].Number = AllGameBalls[i - 1, j].Number;
                AllGameBalls[i, j].BallStatus = AllGameBalls[i - 1, j].BallStatus;

                if (AllGameBalls[i - 1, j].Number == 0) { break; }
            }
            // When the shift reaches the top, nothing lies above row 0 to copy, so its Number is
            // cleared.
            if (i == 0) { AllGameBalls[i, j].Number = 0; }
        }
    }

    /// <summary>
    /// Turns 87 cells that touch the cleared segment into ordinary balls numbered 1 to 9 with
    /// status 0. The affected cells are those directly below the segment, those in the segment
    /// itself, and one cell to each side of it.
    /// </summary>
    private void DeleteRowBlackBall(int iRow, int jStartDelete, int jEndDelete)
    {
        for (int j = jStartDelete; j <= jEndDelete && iRow + 1 < h; j++)
        {
            if (AllGameBalls[iRow + 1, j].Number == 87)
            {
                AllGameBalls[iRow + 1, j].Number = Random.Range(1, 10);
                AllGameBalls[iRow + 1, j].BallStatus = 0;
            }
        }
        for (int j = jStartDelete; j <= jEndDelete; j++)
        {
            if (AllGameBalls[iRow, j].Number == 87)
            {
                AllGameBalls[iRow, j].Number = Random.Range(1, 10);
                AllGameBalls[iRow, j].BallStatus = 0;
            }
        }
        if (jStartDelete - 1 >= 0)
        {
            if (AllGameBalls[iRow, jStartDelete - 1].Number == 87)
            {
                AllGameBalls[iRow, jStartDelete - 1].Number = Random.Range(1, 10);
                AllGameBalls[iRow, jStartDelete - 1].BallStatus = 0;
            }
        }
        if(jEndDelete + 1 < w)
        {
            if (AllGameBalls[iRow, jEndDelete + 1].Number == 87)
            {
                AllGameBalls[iRow, jEndDelete + 1].Number = Random.Range(1, 10);
                AllGameBalls[iRow, jEndDelete + 1].BallStatus = 0;
            }
        }
    }

    /// <summary>
    /// Counts identical numbers from the landed cell downward. The run must reach at least the
    /// ball's number: a 2 landing on a 2 clears both cells and scores 4, and a 3 on 3, 3, 5 clears
    /// three cells and scores 9. The loop leaves i one past the run, so the run ends at i - 1. A
    /// landed 1 matches nothing.
    /// </summary>
    private bool CheckSameColumn(int iRow, int jColumn)
    {
        int numColumn; int i; int count = 0;
        numColumn = AllGameBalls[iRow, jColumn].Number;
        i = iRow;
        for (; i < h && numColumn !=1; i++)
        {
            if (AllGameBalls[i, jColumn].Number == numColumn)
            {
                count++;
            }
            else
            {
                break;
            }
        }
        if (count >= numColumn) 
        { 
            Debug.Log("Cancellare le palline alla colonna " + jColumn + " dalla riga " + iRow + " alla riga " + (i - 1));            
            DeleteColumn(jColumn, iRow, i - 1);
            DeleteColumnBlackBall(jColumn, iRow, i - 1);
            UpdateScore(numColumn* count, iRow, jColumn);
            return true; 
        }
        return false;
    }

    /// <summary>
    /// Zeros the cells without shifting anything down.
    /// </summary>
    private void DeleteColumn(int jColumn, int iStartDelete, int iEndDelete)
    {        
        SoundManager.instance.PlaySingle(soundDeleteBall);

        for (int i = iStartDelete; i <= iEndDelete; i++)
        {
            AllGameBalls[i, jColumn].Number = 0;
        }
    }

    /// <summary>
    /// Turns 87 cells into ordinary balls numbered 1 to 9 with status 0. The affected cells are
    /// those left and right of each cleared cell, plus the cell just below the run.
    /// </summary>
    private void DeleteColumnBlackBall(int jColumn, int iStartDelete, int iEndDelete)
    {
        for (int i = iStartDelete; i <= iEndDelete  && jColumn - 1 >= 0; i++)
        {
            if (AllGameBalls[i, jColumn-1].Number == 87)
            {
                AllGameBalls[i, jColumn-1].Number = Random.Range(1, 10);
                AllGameBalls[i, jColumn-1].BallStatus = 0;
            }
        }
        for (int i = iStartDelete; i <= iEndDelete && jColumn + 1 < w; i++)
        {
            if (AllGameBalls[i, jColumn + 1].Number == 87)
            {
                AllGameBalls[i, jColumn + 1].Number = Random.Range(1, 10);
                AllGameBalls[i, jColumn + 1].BallStatus = 0;
            }
        }
        if(iEndDelete + 1 < h)
        {
            if (AllGameBalls[iEndDelete + 1, jColumn].Number == 87)
            {
                AllGameBalls[iEndDelete + 1, jColumn].Number = Random.Range(1, 10);
                AllGameBalls[iEndDelete + 1, jColumn].BallStatus = 0;
            }
        }
    }

    /// <summary>
    /// Starting from the landed number, subtracts each neighbour to the right in turn. The walk
    /// stops at an empty cell, at a cell equal to the landed number, or at the edge. Reaching
    /// exactly 0 clears the landed cell and the cells subtracted. For example, a 7 followed by a 3
    /// and a 4 goes 7, 4, 0, clears three cells and scores 14. Overshooting, as with 7 then 5 then
    /// 4, gives −2 and no match. The right side is tried first, and only if it fails is the left
    /// side tried.
    /// </summary>
    private bool CheckSumRow(int iRow, int jColumn)
    {
        int numCell = AllGameBalls[iRow, jColumn].Number; int sum;
        int j;
        // RIGHT
        sum = numCell;
        for (j = jColumn + 1; j < w && sum > 0; j++)
        {
            if (AllGameBalls[iRow, j].Number !=0 && AllGameBalls[iRow, j].Number != numCell)
            {
                sum -= AllGameBalls[iRow, j].Number;
            }
            else
            {
                break;
            }
        }
        // When the sum hits 0, the loop ends through its sum > 0 test after one last increment, so
        // j - 1 is the last cell subtracted. A break instead leaves the sum positive.
        if (sum == 0) {
            Debug.Log("Cancellare le palline alla riga " + iRow + " dalla colonna " + jColumn + " alla colonna " + (j-1));
            DeleteRow(iRow, jColumn, j - 1);
            DeleteRowBlackBall(iRow, jColumn, j - 1);
            UpdateScore(numCell*2, iRow, jColumn);
            return true; 
        }
        // LEFT
        sum = numCell;
        // Mirror walk to the left. Here j + 1 is the last cell subtracted.
        for (j = jColumn - 1; j >= 0 && sum > 0; j--)
        {
            if (AllGameBalls[iRow, j].Number != 0 && AllGameBalls[iRow, j].Number != numCell)
            {
                sum -= AllGameBalls[iRow, j].Number;
            }
            else
            {
                break;
            }
        }
        if (sum == 0) {
            Debug.Log("Cancellare le palline alla riga " + iRow + " dalla colonna " + (j + 1) + " alla colonna " + jColumn);            
            DeleteRow(iRow, j + 1, jColumn);
            DeleteRowBlackBall(iRow, j + 1, jColumn);
            UpdateScore(numCell * 2, iRow, jColumn);
            return true; 
        }

        return false;
    }

    /// <summary>
    /// Only the downward direction is tried. Unlike the row check, an empty cell is not a stop
    /// here; it subtracts 0, so the walk continues past it. For example, a 9 landing on 4 and then
    /// 5 goes 9, 5, 0, clears three cells and scores 18.
    /// </summary>
    private bool CheckSumColumn(int iRow, int jColumn)
    {
        int numCell = AllGameBalls[iRow, jColumn].Number; int sum;
        int i;
        // DOWN
        sum = numCell;
        for (i = iRow + 1; i < h && sum > 0; i++)
        {
            if (AllGameBalls[i, jColumn].Number != numCell)
            {
                sum -= AllGameBalls[i, jColumn].Number;
            }
            else
            {
                break;
            }
        }
        if (sum == 0) {
            Debug.Log("Cancellare le palline alla colonna " + jColumn + " dalla riga " + iRow + " alla riga " + (i - 1));            
            DeleteColumn(jColumn, iRow, i - 1);
            DeleteColumnBlackBall(jColumn, iRow, i - 1);
            UpdateScore(numCell * 2, iRow, jColumn);
            return true; 
        }

        return false;
    }

    /// <summary>
    /// Zeros the landed cell and everything below it in the column, 87 cells included. No score is
    /// added and BallStatus is left unchanged.
    /// </summary>
    private void DeleteColumnThunder(int iRow, int jColumn)
    {        
        SoundManager.instance.PlaySingle(soundThunderBall);

        for (int i = iRow; i < h ; i++)
        {
            AllGameBalls[i, jColumn].Number = 0;
        }        
    }

    /// <summary>
    /// Applies the DeleteRow shift across all seven columns at the landed row. This removes the
    /// whole row, the 89 ball included, and drops each column above it by one cell. No score is
    /// added.
    /// </summary>
    private void DeleteRowCristal(int iRow, int jColumn)
    {
        SoundManager.instance.PlaySingle(soundCrystalBall);

        for (int j = 0; j < w; j++)
        {
            int i = iRow;
            for (; i > 0; i--)
            {
                // Progress animation
                AllGameBalls[i, j].Number = AllGameBalls[i - 1, j].Number;
                AllGameBalls[i, j].BallStatus = AllGameBalls[i - 1, j].BallStatus;

                if (AllGameBalls[i - 1, j].Number == 0) { break; }
            }
            if (i == 0) { AllGameBalls[i, j].Number = 0; }
        }
    }
    #endregion

    #region Levels

    /// <summary>
    /// Level 1 spawns at once. Levels 2 to 9 start FillPanelBase, which animates the pre-fill and
    /// calls Generate only when it is done, so the first ball appears after the fill. Any other
    /// value spawns at once and logs an error.
    /// </summary>
    private void LevelRules(int level)
    {
        switch (level)
        {
            case 1:
                Generate();
                break;
            case 2:
                StartCoroutine(FillPanelBase(2));
                StopCoroutine(FillPanelBase(2));
                break;
            case 3:
                StartCoroutine(FillPanelBase(3));
                StopCoroutine(FillPanelBase(3));
                break;
            case 4:
                StartCoroutine(FillPanelBase(4));
                StopCoroutine(FillPanelBase(4));
                break;
            case 5:
                StartCoroutine(FillPanelBase(5));
                StopCoroutine(FillPanelBase(5));
                break;
            case 6:
                StartCoroutine(FillPanelBase(6));
                StopCoroutine(FillPanelBase(6));
                break;
            case 7:
                StartCoroutine(FillPanelBase(7));
                StopCoroutine(FillPanelBase(7));
                break;
            case 8:
                StartCoroutine(FillPanelBase(8));
                StopCoroutine(FillPanelBase(8));
                break;
            case 9:
                StartCoroutine(FillPanelBase(9));
                StopCoroutine(FillPanelBase(9));
                break;
            default:
                Generate();
                Debug.LogError("Error in Level Selection");
                break;
        }
    }

    /// <summary>
    /// Pre-fills the grid one cell at a time with a 0.25-second wait after each, then waits another
    /// 0.5 seconds and calls Generate. For example, level 2 places 28 cells, which takes about 7.5
    /// seconds before the first ball.
    /// </summary>
    private IEnumerator FillPanelBase(int level)
    {
        switch (level)
        {
            case 2:    // Level 2
                //Fill Half Panel
                for(int i = 0; i < h; i++)
                {
                    // Staircase from the left: the bottom row gets 7 cells, the next row 6, down
                    // to 1 cell. The upper rows get none because w - i becomes 0 or less.
                    for (int j = 0; j < w - i; j++)
                    {
                        AllGameBalls[h - 1 - i, j].Number = Random.Range(1, 10);
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                break;
            case 3:
                for (int i = 0; i < h; i++)
                {
                    // Mirror staircase from the right: row h-1-i fills columns i to 6. Status is
                    // random from 1 to 4.
                    for (int j = i; j < w; j++)
                    {
                        AllGameBalls[h - 1 - i, j].Number = Random.Range(1, 10);
                        AllGameBalls[h - 1 - i, j].BallStatus = Random.Range(1, 5);
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                break;
            case 4:
                // Rows 9, 8 and 7 are filled entirely with 87, status 1, for 21 cells.
                for (int i = h - 1; i > h - 4; i--)
                {
                    for (int j = 0; j < w; j++)
                    {
                        AllGameBalls[i, j].Number = 87;
                        AllGameBalls[i, j].BallStatus = 1;
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                break;
            case 5:
                for (int j = 0; j < w; j++)
                {
                    AllGameBalls[h - 1, j].Number = 87;
                    AllGameBalls[h - 1, j].BallStatus = 1;
                    yield return new WaitForSeconds(0.25f);
                }

                // Pyramid above the full bottom row: row 8 fills columns 0–6, row 7 columns 1–5,
                // row 6 columns 2–4, and row 5 column 3.
                for (int i = h - 2; i > h - 6; i--)
                {                    
                    for (int j = h - 2 - i; j < w - (h - 2 - i); j++)
                    {
                        AllGameBalls[i, j].Number = 87;
                        AllGameBalls[i, j].BallStatus = 1;
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                break;
            case 6:
                for (int i = h - 1; i > h - 3; i--)
                {
                    for (int j = 0; j < w; j++)
                    {
                        AllGameBalls[i, j].Number = 87;
                        AllGameBalls[i, j].BallStatus = 1;
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                // Row 7 gets 87s only in columns 0, 1, 5 and 6, leaving a gap in columns 2–4.
                for (int j = 0; j < w; j++)
                {
                    if (!(j >= 2 && j < w - 2))
                    {
                        AllGameBalls[h - 3, j].Number = 87;
                        AllGameBalls[h - 3, j].BallStatus = 1;
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                break;
            case 7:
                {
                    // count runs on across rows, and w is odd, so each row starts with the other
                    // kind of cell. This gives a checkerboard of 87 cells and random 1–9 cells
                    // over rows 9, 8 and 7.
                    int count = 0;
                    for (int i = h - 1; i > h - 4; i--)
                    {
                        for (int j = 0; j < w; j++)
                        {
                            if (count % 2 == 0)
                            {
                                AllGameBalls[i, j].Number = 87;
                                AllGameBalls[i, j].BallStatus = 1;
                                yield return new WaitForSeconds(0.25f);
                            }
                            else
                            {
                                AllGameBalls[i, j].Number = Random.Range(1, 10);
                                AllGameBalls[i, j].BallStatus = 0;
                                yield return new WaitForSeconds(0.25f);
                            }
                            count++;
                        }
                    }
                    break;
                }
            case 8:
                for (int i = h - 1; i > h - 3; i--)
                {
                    for (int j = 0; j < w; j++)
                    {
                         AllGameBalls[i, j].Number = 87;
                         AllGameBalls[i, j].BallStatus = 1;
                         yield return new WaitForSeconds(0.25f);
                    }
                }
                // Walls in columns 0 and 6 from row 7 up to row 2, above two full bottom rows.
                for (int i = h - 3; i > 1; i--)
                {                    
                    AllGameBalls[i, 0].Number = 87;
                    AllGameBalls[i, 0].BallStatus = 1;
                    yield return new WaitForSeconds(0.25f);
                    AllGameBalls[i, w - 1].Number = 87;
                    AllGameBalls[i, w - 1].BallStatus = 1;
                    yield return new WaitForSeconds(0.25f);
                }
                break;
            case 9:
                // Picks random cells in rows 2–9 until 15 empty ones have become 87. Picks that
                // land on an occupied cell still set its status to 1 and still wait, so the fill
                // time varies.
                int blackBallsPlaced = 0;
                while(blackBallsPlaced < 15)
                {
                    int randomRow = Random.Range(2, h);
                    int randomColumn = Random.Range(0, w);
                    if (AllGameBalls[randomRow, randomColumn].Number == 0)
                    {
                        AllGameBalls[randomRow, randomColumn].Number = 87;
                        blackBallsPlaced++;
                    }
                    AllGameBalls[randomRow, randomColumn].BallStatus = 1;
                    yield return new WaitForSeconds(0.25f);
                }
                break;
            default:
                Debug.LogError("Error in Fill Panel Base");
                break;
        }
        yield return new WaitForSeconds(0.50f);
        Generate();
    }

    /// <summary>
    /// Pushes every column up one row, so row 0's contents are overwritten and lost. The new bottom
    /// row has 87 in columns 0, 2, 4 and 6 and random 1–9 in the odd columns, all with status 1.
    /// Moving flags stay in their old cells.
    /// </summary>
    private void FillLastRowBlackBall()
    {
            for (int j = 0; j < w; j++)
            {
                for (int i = 0; i < h-1; i++)
                {
                    AllGameBalls[i, j].Number = AllGameBalls[i+1, j].Number;
                    AllGameBalls[i, j].BallStatus = AllGameBalls[i+1, j].BallStatus;
                }
                if (j % 2 == 0)
                {
                    AllGameBalls[h-1, j].Number = 87;
                }
                else
                {
                    AllGameBalls[h-1, j].Number = Random.Range(1, 10);
                }
                AllGameBalls[h-1, j].BallStatus = 1;

            }      
    }

    #endregion
    
    #region Google Admob & Unity Ads

    /// <summary>
    /// A missing ADSVideo key is created as 1. The video is shown only when the flag is 1 and the
    /// placement is ready; otherwise nothing is shown.
    /// </summary>
    private void ShowNotRewardedAd()
    {
        if (!PlayerPrefs.HasKey("ADSVideo"))
        {
            PlayerPrefs.SetInt("ADSVideo", 1);
        }

        if (Advertisement.IsReady("video") && PlayerPrefs.GetInt("ADSVideo")==1)
        {
            Advertisement.Show("video");
        }
        
    }

    /// <summary>
    /// The reward is granted only through HandleShowResult after playback ends. Nothing happens if
    /// the placement is not ready.
    /// </summary>
    public void ShowRewardedAd()
    {       
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    
    /// <summary>
    /// Only a finished view adds CoinsRewardedVideo to the stored balance, which is saved at once.
    /// Skipped and failed views add nothing.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinsRewardedVideo);
                PlayerPrefs.Save();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }  

    /// <summary>
    /// Initializes the AdMob SDK and starts loading the interstitial. Loading completes later,
    /// which is why GameOver checks IsLoaded before showing it.
    /// </summary>
    private void RequestInterstitial()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        MobileAds.Initialize(appId);
        this.interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
    }
    #endregion

    #region Score

     /// <summary>
     /// Adds the points to both the level score, which drives the rules in Generate, and the
     /// running total shown at game over. The awarded amount is also stored on cell [i, j].
     /// </summary>
     private void UpdateScore(int score, int i, int j)
     {
        currentScore += score;
        ScoreTracker.Instance.Score += score;
        AllGameBalls[i, j].Score = score;
     }
    #endregion
}
