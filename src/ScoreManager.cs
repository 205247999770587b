/*
 * Fills in every ButtonScore in the scene from saved results. For each button it parses the level
 * number from its label and reads "Level<n>_HighScore" and "Level<n>_HighScoreDate". It writes the
 * Best and Date texts and shows stars and a cup according to the score band. Escape returns to
 * LevelScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreManager : MonoBehaviour
{
  /// <summary>
  /// These are inclusive lower bounds. 999 shows nothing, 1000–1999 one star, 2000–2999 two stars,
  /// and 3000 or more all three stars plus the cup.
  /// </summary>
  private static int scoreStar1 = 1000;
  private static int scoreStar2 = 2000;
  private static int scoreStar3 = 3000;

  // Start is called before the first frame update
  void Start()
  {
    ButtonScore[] scores = FindObjectsOfType<ButtonScore>();

    foreach (ButtonScore buttonScore in scores)
    {
      // The label must be integer text, otherwise int.Parse throws and the remaining buttons are
      // not filled.
      int levelNumber = int.Parse(buttonScore.textLevelNumber.text);

      if (PlayerPrefs.HasKey("Level" + levelNumber + "_HighScore"))
      {
        int highScoreToShow = PlayerPrefs.GetInt("Level" + levelNumber + "_HighScore");
        buttonScore.textBestScore.text = "Best: " + (highScoreToShow).ToString();

        // Every branch sets all four images, so the result does not depend on their initial state.
        // For example, a score of 2500 takes the second branch.
        if (highScoreToShow >= scoreStar1 && highScoreToShow < scoreStar2)
        {
          buttonScore.imageStar1.gameObject.SetActive(true);
          buttonScore.imageStar2.gameObject.SetActive(false);
          buttonScore.imageStar3.gameObject.SetActive(false);
          buttonScore.imageCup.gameObject.SetActive(false);
        }
        else if (highScoreToShow >= scoreStar2 && highScoreToShow < scoreStar3)
        {
          buttonScore.imageStar1.gameObject.SetActive(true);
          buttonScore.imageStar2.gameObject.SetActive(true);
          buttonScore.imageStar3.gameObject.SetActive(false);
          buttonScore.imageCup.gameObject.SetActive(false);
        }
        else if (highScoreToShow >= scoreStar3)
        {
          buttonScore.imageStar1.gameObject.SetActive(true);
          buttonScore.imageStar2.gameObject.SetActive(true);
          buttonScore.imageStar3.gameObject.SetActive(true);
          buttonScore.imageCup.gameObject.SetActive(true);
        }
        else
        {
          buttonScore.imageStar1.gameObject.SetActive(false);
          buttonScore.imageStar2.gameObject.SetActive(false);
          buttonScore.imageStar3.gameObject.SetActive(false);
          buttonScore.imageCup.gameObject.SetActive(false);
        }
      }
      else
      {
        // There is no high-score key until the level has been opened in a scene that uses
        // ScoreTracker.
        buttonScore.textBestScore.text = "Best: -";
        buttonScore.imageStar1.gameObject.SetActive(false);
        buttonScore.imageStar2.gameObject.SetActive(false);
        buttonScore.imageStar3.gameObject.SetActive(false);
        buttonScore.imageCup.gameObject.SetActive(false);
      }

      if (PlayerPrefs.HasKey("Level" + levelNumber + "_HighScoreDate"))
      {
        buttonScore.textDateBestScore.text = "Date: " +
        PlayerPrefs.GetString("Level" + levelNumber + "_HighScoreDate");
      }
      else
      {
        buttonScore.textDateBestScore.text = "Date: -";
      }

    }
  }

  // Update is called once per frame
  void Update()
  {
    // get the back button key on android
    if (Input.GetKeyDown(KeyCode.Escape))
      SceneManager.LoadScene("LevelScene");
  }

}
