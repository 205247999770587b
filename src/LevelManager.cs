/*
 * Builds the level-selection grid and starts a chosen level. Start spawns one levelBall per
 * LevelList entry and requests an interstitial ad, which must exist before any click. FillList
 * reads the PlayerPrefs keys "Level<n>" and "Level<n>_HighScore" to decide each button's lock and
 * stars. A click goes to LoadLevel, which stores "LevelSelected" and plays the ball's animation.
 * After a one-second delay it shows the ad if it has loaded, then opens HelpScene or GameScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using GoogleMobileAds.Api;

public class LevelManager : MonoBehaviour
{
  [Serializable]
  public class Level
  {
    public string LevelText;
    public bool isInteractable;  // = false if not completed
    public Sprite ballImage;
    /// <summary>
    /// Filled in by FillList from the spawned button, so LoadLevel can trigger the animation only
    /// after FillList has run.
    /// </summary>
    public Animator anim;
  }
  public GameObject levelBall;

  public Transform ballPanel;

  public List<Level> LevelList;

  /// <summary>
  /// Created by RequestInterstitial in Start and read by LoadAfterDelay after a level is picked.
  /// </summary>
  private InterstitialAd interstitial;

  // Start is called before the first frame update
  void Start()
  {
    FillList();
    RequestInterstitial();
  }

  // Update is called once per frame
  void Update()
  {
    // get the back button key on android
    if (Input.GetKeyDown(KeyCode.Escape))
      SceneManager.LoadScene("HomeScene");
  }

  void FillList()
  {
    foreach (Level level in LevelList)
    {
      GameObject newButton = Instantiate(levelBall);

      LevelBall ball = newButton.GetComponent<LevelBall>();
      ball.LevelText.text = level.LevelText;
      ball.BallImage.overrideSprite = level.ballImage;
      level.anim = ball.GetComponent<Animator>();

      // This runs on every pass, so level 1 is always stored as unlocked.
      PlayerPrefs.SetInt("Level1", 1);

      // A stored 1 unlocks this level's button. Any other stored value is rewritten as 0, and the
      // button stays locked unless the high-score check below unlocks it.
      if (PlayerPrefs.HasKey("Level" + ball.LevelText.text))
      {
        if (PlayerPrefs.GetInt("Level" + ball.LevelText.text) == 1)
        {
          level.isInteractable = true;
          ball.ImageLock.SetActive(false);
        }
        else
        {
          PlayerPrefs.SetInt("Level" + ball.LevelText.text, 0);
        }
      }

      // Thresholds are strictly exceeded, and the label must be numeric for int.Parse. Example:
      // label "3" with a high score of 2500 shows Star1 and Star2, hides Star3 (2500 is not above
      // 3000), and writes Level4 = 1. Level 4's own pass sees that key only if its entry comes
      // later in LevelList.
      if (PlayerPrefs.HasKey("Level" + ball.LevelText.text + "_HighScore"))
      {
        if (PlayerPrefs.GetInt("Level" + ball.LevelText.text + "_HighScore") > scoreStar1)
        {
          ball.Star1.SetActive(true);
          level.isInteractable = true;
          PlayerPrefs.SetInt("Level" + (int.Parse(ball.LevelText.text) + 1).ToString(), 1);
          if (PlayerPrefs.GetInt("Level" + ball.LevelText.text + "_HighScore") > scoreStar2)
          {
            ball.Star2.SetActive(true);
            if (PlayerPrefs.GetInt("Level" + ball.LevelText.text + "_HighScore") > scoreStar3)
            {
              ball.Star3.SetActive(true);
            }
          }
        }
      }

      // The lambda captures this iteration's ball, so each button passes its own label to
      // LoadLevel.
      ball.GetComponent<Button>().interactable = level.isInteractable;
      ball.GetComponent<Button>().onClick.AddListener(() => LoadLevel(ball.LevelText.text));
      newButton.transform.SetParent(ballPanel);
    }
  }

  public void LoadLevel(string levelSelected)
  {
    Debug.Log("Level Selected: " + levelSelected);
    PlayerPrefs.SetString("LevelSelected", levelSelected);
    // Label n maps to index n-1, so labels are expected to run 1..Count in list order.
    LevelList[int.Parse(levelSelected) - 1].anim.SetTrigger("Appear");
    StartCoroutine(LoadAfterDelay());
  }

  private int scoreStar1 = 1000;
  private int scoreStar2 = 2000;
  private int scoreStar3 = 3000;

  // Admob interstitial
  private void RequestInterstitial()
  {
  string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
  string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

  // The ad is only requested here. IsLoaded is checked later, and if it is false the level still
  // loads without an ad.
  MobileAds.Initialize(appId);
  
  this.interstitial = new InterstitialAd(adUnitId);
  AdRequest request = new AdRequest.Builder().Build();
this.interstitial.LoadAd(request);
  }
  // Load Level
  IEnumerator LoadAfterDelay()
  {
    // The delay gives the Appear animation time to play before the scene changes.
    yield return new WaitForSeconds(1f);

    if (this.interstitial.IsLoaded())
    {
      this.interstitial.Show();
    }

    // HelpManager.PlayButtonHandler sets this key, so HelpScene appears first until its play
    // button has been pressed once.
    if (! PlayerPrefs.HasKey("HelpSceneLoading"))
    {
      SceneManager.LoadScene("HelpScene");
    }
    else
    {
      SceneManager.LoadScene("GameScene");
    }
  }

  public void PlayButtonHandler()
  {

  }

  public void ScoreButtonHandler()
  {
    SceneManager.LoadScene("ScoreScene");
  }

  public void ShopButtonHandler()
  {
    SceneManager.LoadScene("ShopScene");
  }

  public void HomeButtonHandler()
  {
    SceneManager.LoadScene("HomeScene");
  }
}
