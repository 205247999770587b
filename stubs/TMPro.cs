// Stand-in for TextMesh Pro: UI and world texts with the members the game sets.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TMP_Text : Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        public float fontSize;
        public TextAlignmentOptions alignment;
        public Color32 color;
    }
}
