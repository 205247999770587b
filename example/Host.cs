// The host's input and screen: turns a typed command into frames of input and prints what the
// loaded scene shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Runs one typed command; false when it is not understood.</summary>
    public static bool Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return false;
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : float.NaN).ToArray();
        if (words.Length == 1 && Enum.TryParse(words[0], out KeyCode key))
            Player.Frame(key);
        else if (words[0] == "click" && words.Length == 2)
        {
            var button = UnityEngine.Object.FindObjectsOfType<Button>()
                .FirstOrDefault(b => b.gameObject.name == words[1] || Label(b.gameObject) == words[1]);
            if (button == null) Console.WriteLine("No button " + words[1] + " is shown");
            else Player.Click(button);
        }
        else if (words[0] == "tap" && numbers.Length == 2)
            Touch(numbers[0], numbers[1], numbers[0], numbers[1]);
        else if (words[0] == "swipe" && numbers.Length == 4)
            Touch(numbers[0], numbers[1], numbers[2], numbers[3]);
        else if (words[0] == "wait" && numbers.Length == 1)
            for (int frame = (int)Math.Round(numbers[0] / Player.FrameSeconds); frame > 0; frame--) Player.Frame();
        else
            return false;
        return true;
    }

    static void Touch(float x1, float y1, float x2, float y2)
    {
        Player.Frame(touch: new Touch { phase = TouchPhase.Began, position = new Vector2(x1, y1) });
        Player.Frame(touch: new Touch { phase = TouchPhase.Ended, position = new Vector2(x2, y2) });
    }

    /// <summary>The screen: the scene's name, then a line for each button and each object with a
    /// script that shows something, then in GameScene the board, the preview and the level.</summary>
    public static string Show()
    {
        var screen = new StringBuilder("== " + Player.Scene + "\n");
        foreach (var root in Player.Live().Where(g => g.transform.parent == null)) Lines(root, screen);
        if (SoundManager.instance != null && SoundManager.instance.musicSource.isPlaying) screen.AppendLine("(soundtrack playing)");
        var balls = UnityEngine.Object.FindObjectsOfType<GameBall>();
        if (balls.Length == 0) return screen.ToString();
        // A numbered ball whose number text is off (level 3's status 1) shows as ?.
        string Cell(GameBall b) => b.Number == 0 ? "  ." : (b.Number <= 15 && !b.GetComponentInChildren<TextMeshProUGUI>().enabled
            ? "?" : b.Number.ToString()).PadLeft(3);
        for (int row = 0; row < 10; row++)
            screen.AppendLine(string.Concat(balls.Where(b => b.location == GameBall.ballLocation.game && b.indRow == row).OrderBy(b => b.indCol).Select(Cell)));
        screen.AppendLine("preview:" + string.Concat(balls.Where(b => b.location == GameBall.ballLocation.preview).OrderBy(b => b.indCol).Select(Cell)));
        screen.AppendLine("level:" + string.Concat(balls.Where(b => b.location == GameBall.ballLocation.level).Select(Cell)));
        foreach (var ball in balls.Where(b => b.Score != 0))
            screen.AppendLine("+" + ball.Score + " at row " + ball.indRow + ", column " + ball.indCol);
        return screen.ToString();
    }

    static void Lines(GameObject group, StringBuilder screen)
    {
        if (!group.activeSelf) return;
        var words = new List<string>();
        var button = group.GetComponent<Button>();
        if (button != null) words.Add("[" + Label(group) + (button.interactable ? "]" : " locked]"));
        Words(group, button != null, words, screen);
        if (words.Count > 0) screen.AppendLine(string.Join("  ", words));
    }

    // Text is shown as it reads, an Image with no sprite by its name (a star, a lock, a cup);
    // a child with a script or a button of its own gets its own line.
    static void Words(GameObject shown, bool inButton, List<string> words, StringBuilder screen)
    {
        if (!shown.activeSelf || shown.GetComponent<GameBall>() != null) return;
        foreach (var component in shown.GetComponents<Component>())
            if (component is Behaviour b && !b.enabled) continue;
            else if (component is TextMeshPro world) words.Add(world.text + " #" + Hex(world.color));
            else if (component is TextMesh mesh) words.Add(mesh.text + " #" + Hex(mesh.color));
            else if (!inButton && component is TMP_Text tmp) words.Add(tmp.text);
            else if (!inButton && component is Text text) words.Add(text.text);
            else if (component is Image image && image.overrideSprite == null) words.Add(shown.name);
        for (int i = 0; i < shown.transform.childCount; i++)
        {
            var child = shown.transform.GetChild(i).gameObject;
            if (child.GetComponent<Button>() != null || child.GetComponent<MonoBehaviour>() != null) Lines(child, screen);
            else Words(child, inButton, words, screen);
        }
    }

    static string Hex(Color32 c) => c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");

    static string Label(GameObject button) =>
        button.transform.GetComponentInChildren<Text>()?.text ?? button.name;
}
