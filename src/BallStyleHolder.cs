using System;
using UnityEngine;

/// <summary>
/// The looks a GameBall can take, one style a slot (see GameBall.ApplyStyle), filled in by the scene.
/// </summary>
public class BallStyleHolder : MonoBehaviour
{
    [Serializable]
    public class BallStyle
    {
        public int Number; // number the ball's text shows
        public Sprite ImageNumber; // image the ball shows
    }

    public static BallStyleHolder Instance;
    public BallStyle[] BallStyles;

    void Awake()
    {
        Instance = this;
    }
}
