/*
 * A ball on a Unity UI board keeps a number, a score and a status, and turns each into what is
 * shown. Assigning Number picks a sprite and label from BallStyleHolder.Instance by index and
 * shows the ball, or hides it when zero. A nonzero Score shows a "+score" label, fires the "Score"
 * animation and starts a two-second coroutine that clears it and fires "Idle". The setters use the
 * components cached in Awake, so they can only be assigned after Awake has run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameBall : MonoBehaviour
{
    public enum ballLocation {game, preview, level}

    public int indRow;
    public int indCol;
    public ballLocation location = ballLocation.game;
    public bool moving;
    public Animator anim;

    private int number;
    /// <summary>
    /// Zero hides the image and number text; any other value restyles first, then re-enables both,
    /// which also undoes a hide made by BallStatus.
    /// </summary>
    public int Number{
        get{ return number; }
        set { 
            number = value;
            if (number == 0)
                SetEmpty();
            else { 
                ApplyStyle(number);
                SetVisible();
            }
        }
    }

    Image BallImage;
    TMPro.TextMeshProUGUI BallText;

    TMPro.TextMeshProUGUI BallTextScore;

    int score = 0;
    IEnumerator cleanScore;
    public int Score
    {
        get { return score; }
        set
        {
            score = value;
            if (score == 0)
                SetEmptyScore();
            else
            {
                SetVisibleScore(score);
            }
        }
    }

    int ballStatus = 0;
    /// <summary>
    /// Only the value 1 has an effect: it hides the number text. Other values never show it again.
    /// </summary>
    public int BallStatus
    {
        get { return ballStatus; }
        set
        {
            ballStatus = value;
            if (ballStatus == 1)
            {
                BallText.enabled = false;
            }
        }
    }

    void Awake()
    {
        BallText = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        BallImage = transform.Find("ImageBall").GetComponent<Image>();
        BallTextScore = transform.Find("TextMeshBallScore").GetComponent<TMPro.TextMeshProUGUI>();
        anim = GetComponent<Animator>();
    }
    void ApplyStyleFromHolder(int index)
    {
        // Entry index is chosen by ApplyStyle, not the ball's number itself, so BallStyles must
        // hold at least 19 entries.
        BallText.text = BallStyleHolder.Instance.BallStyles[index].Number.ToString();
        BallImage.overrideSprite = BallStyleHolder.Instance.BallStyles[index].ImageNumber;
        // Score text is refreshed with the current Score here too, so restyling keeps the label in
        // step.
        BallTextScore.text = "+" + Score.ToString();
    }

    void ApplyStyle(int num)
    {
        // Values 0 to 15 map to the same style index, while 87, 88 and 89 map to 16, 17 and 18;
        // for example, Number = 88 uses BallStyles[17]. An unknown value only logs, keeping the
        // previous look, and the setter still makes the ball visible.
        switch (num) {
            case 0: 
                ApplyStyleFromHolder(0);
                break;
            case 1: 
                ApplyStyleFromHolder(1);
                break;
            case 2:
                ApplyStyleFromHolder(2);
                break;
            case 3: 
                ApplyStyleFromHolder(3);
                break;
            case 4: 
                ApplyStyleFromHolder(4);
                break;
            case 5: 
                ApplyStyleFromHolder(5);
                break;
            case 6:
                ApplyStyleFromHolder(6);
                break;
            case 7:
                ApplyStyleFromHolder(7);
                break;
            case 8:
                ApplyStyleFromHolder(8);
                break;
            case 9:
                ApplyStyleFromHolder(9);
                break;
            case 10:
                ApplyStyleFromHolder(10);
                break;
            case 11:
                ApplyStyleFromHolder(11);
                break;
            case 12:
                ApplyStyleFromHolder(12);
                break;
            case 13:
                ApplyStyleFromHolder(13);
                break;
            case 14:
                ApplyStyleFromHolder(14);
                break;
            case 15:
                ApplyStyleFromHolder(15);
                break;
            case 87:
                ApplyStyleFromHolder(16);
                break;
            case 88:
                ApplyStyleFromHolder(17);
                break;
            case 89:
                ApplyStyleFromHolder(18);
                break;
            default:
                Debug.LogError("Check the numbers that you pass to ApplyStyle!");
                break;
        }
    }
    void SetEmpty()
    {
        BallImage.enabled = false;
        BallText.enabled = false;
    }
    void SetVisible()
    {
        BallImage.enabled = true;
        BallText.enabled = true;
    }

    void SetEmptyScore()
    {
        BallTextScore.enabled = false;
    }
    void SetVisibleScore(int score)
    {
        BallTextScore.enabled = true;
        BallTextScore.text = "+" + score.ToString();
        anim.SetTrigger("Score");
        // A new score stops the timer of the one before, so each score shows for two seconds.
        if (cleanScore != null) StopCoroutine(cleanScore);
        cleanScore = CleanScoreAfterDelay();
        StartCoroutine(cleanScore);
    }

    /// <summary>
    /// Setting Score to 0 runs SetEmptyScore, hiding the label before the animator is sent back to
    /// "Idle".
    /// </summary>
    IEnumerator CleanScoreAfterDelay()
    {
        yield return new WaitForSeconds(2);
        Score = 0;
        anim.SetTrigger("Idle");
    }
}
