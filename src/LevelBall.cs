/*
 * Holds references to one level button's label, ball image, lock overlay and three star objects,
 * which LevelManager fills in and toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBall : MonoBehaviour
{
    public Text LevelText;
    public Image BallImage;
    public GameObject ImageLock;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
}
