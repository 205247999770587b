/*
 * Checks the Benchmark03 example. Loading its scene should give twelve yellow "@" TextMeshPro
 * labels and no TextMesh. With SpawnType 1 and a font set before the first frame, it should give
 * twelve TextMesh labels drawn with that font and its material instead.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class BenchmarkTests : SceneTest
{
    [Fact]
    public void SceneSpawnsTwelveYellowTextMeshProLabels()
    {
        Player.Load("Benchmark03");
        var labels = Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(12, labels.Length);
        Assert.All(labels, l => Assert.Equal(("@", 255, 255, 0), (l.text, l.color.r, l.color.g, l.color.b)));
        Assert.Empty(Object.FindObjectsOfType<TextMesh>());
    }

    [Fact]
    public void OtherSpawnTypeMakesTextMeshLabelsInTheFont()
    {
        var benchmark = new GameObject("Benchmark03").AddComponent<TMPro.Examples.Benchmark03>();
        benchmark.SpawnType = 1;
        benchmark.TheFont = new Font();
        // SpawnType and TheFont are set before this first frame, because the labels are expected
        // to appear during it.
        Player.Frame();
        var labels = Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(12, labels.Length);
        Assert.All(labels, l => Assert.Equal(("@", benchmark.TheFont, benchmark.TheFont.material), (l.text, l.font, l.GetComponent<Renderer>().sharedMaterial)));
        Assert.Empty(Object.FindObjectsOfType<TextMeshPro>());
    }
}
