using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level's row on the score screen, filled in by ScoreManager.
/// </summary>
public class ButtonScore : MonoBehaviour
{
    public Text textLevelNumber;
    public Text textBestScore;
    public Text textDateBestScore;
    public Image imageStar1;
    public Image imageStar2;
    public Image imageStar3;
    public Image imageCup;
}
