using UnityEngine;
using Xunit;

// The engine stand-in's state is static: every test class that runs frames belongs to this collection.
[Collection("Engine")]
public class EngineTests : System.IDisposable
{
    public EngineTests()
    {
        // Each test starts from a reset loop with frames of 1/36 s.
        EngineLoop.reset();
        EngineLoop.frameTime = 1f / 36;
    }

    public void Dispose()
    {
        // Resets again, puts back frames of 1/30 s and drops the prefab builders so later classes
        // in the collection don't inherit them.
        EngineLoop.reset();
        EngineLoop.frameTime = 1f / 30;
        EngineLoop.prefabBuilders.Clear();
    }

    [Fact]
    public void ASpinnerTurnsTenDegreesAFrameAndStandsUprightWhenDisabled()
    {
        Spinner spinner = new GameObject("spinner").AddComponent<Spinner>();

        EngineLoop.runFrames(3);
        // Three frames from 0 give 330: the angle drops ten a frame and wraps, 0 → 350 → 340 →
        // 330.
        Assert.Equal(330f, spinner.transform.eulerAngles.z, 2);

        spinner.enabled = false;
        EngineLoop.runFrame();
        Assert.Equal(0f, spinner.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void ADestroyedSpinnerStopsAtTheEndOfTheFrameAndThenReadsAsNull()
    {
        GameObject go = new GameObject("spinner");
        Spinner spinner = go.AddComponent<Spinner>();
        EngineLoop.runFrame();

        Object.Destroy(go);
        // Destroy is deferred: until the frame runs, the object still converts to true.
        Assert.True(go);
        EngineLoop.runFrame();

        // Once the frame has run, the spinner's angle reads 0, as when it is disabled, and the
        // component compares equal to null.
        Assert.Equal(0f, spinner.transform.eulerAngles.z, 2);
        Assert.True(spinner == null);
        Assert.False(go);
        Assert.Null(GameObject.Find("spinner"));
    }

    [Fact]
    public void ANameOnAnInstantiatedPrefabIsCutWhenTheCopyStarts()
    {
        // Builders are keyed by resource path; loading "Tiles/Name" runs this one on the prefab.
        EngineLoop.prefabBuilders["Tiles/Name"] = prefab =>
        {
            prefab.AddComponent<TextMesh>().text = "Maximilian Longname";
            prefab.AddComponent<TruncatePlayerName>();
        };
        GameObject prefab = (GameObject)Resources.Load("Tiles/Name", typeof(GameObject));
        GameObject copy = (GameObject)Object.Instantiate(prefab);
        Assert.Equal("Maximilian Longname", copy.GetComponent<TextMesh>().text);

        // The truncation happens when the copy starts, so the first frame is needed before the
        // text changes.
        EngineLoop.runFrame();

        // The 19-character name is cut to its first 12 characters on the copy only; the prefab
        // keeps the full text, and the copy is named after the last part of the path plus
        // "(Clone)".
        Assert.Equal("Maximilian L", copy.GetComponent<TextMesh>().text);
        Assert.Equal("Maximilian Longname", prefab.GetComponent<TextMesh>().text);
        Assert.Equal("Name(Clone)", copy.name);
    }
}
