/*
 * Tracks the running score for the selected level and its saved best. Awake registers the static
 * Instance, reads "LevelSelected", creates a 0 high score if none exists and shows both texts.
 * Setting Score updates the display and saves a new best with its date when it is beaten.
 */
using UnityEngine;
using TMPro;

public class ScoreTracker : MonoBehaviour
{
  private int score;
  private string levelSelected;
  public static ScoreTracker Instance;

  public int Score
  {
    set
    {
      score = value;
      ScoreMeshText.text = score.ToString();

      // The comparison is strict, so matching the best score keeps the old date.
      if (PlayerPrefs.GetInt("Level" + levelSelected + "_HighScore") < score)
      {
        PlayerPrefs.SetInt("Level" + levelSelected + "_HighScore", score);
        PlayerPrefs.SetString("Level" + levelSelected + "_HighScoreDate",
        System.DateTime.Now.ToString("dd-MM-yyyy"));
        PlayerPrefs.Save();
        HighScoreMeshText.text = "BEST: " + score.ToString();
      }
    }

    get
    {
      return score;
    }
  }

  public TextMeshProUGUI ScoreMeshText;
  public TextMeshProUGUI HighScoreMeshText;

  private void Awake()
  {
    Instance = this;
    // Written by LevelManager.LoadLevel, or set to "1" by HelpManager when no level was chosen.
    levelSelected = PlayerPrefs.GetString("LevelSelected");

    if (! PlayerPrefs.HasKey("Level" + levelSelected + "_HighScore"))
    {
      PlayerPrefs.SetInt("Level" + levelSelected + "_HighScore", 0);
    }

    ScoreMeshText.text = "0";
    HighScoreMeshText.text = "BEST: " + PlayerPrefs.GetInt("Level" + levelSelected + "_HighScore").ToString();
  }
}
