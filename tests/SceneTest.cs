/*
 * Test base class. Its static constructor empties the shared data folder once per run. Its
 * instance constructor runs before each test, pointing the persistent data path at that folder,
 * restoring the culture and game mode, and building the scene again, so every test starts from the
 * same state. SceneTests runs a path search in that scene and starts Example.dll in a process of
 * its own.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on the example's scene, with its files in a folder of its own.</summary>
public abstract class SceneTest
{
    protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "scripts-tests");
    /// <summary>
    /// The culture at start-up, put back before each test so that a decimal comma set by one test
    /// does not leak into the next.
    /// </summary>
    static readonly CultureInfo Culture = CultureInfo.CurrentCulture;

    static SceneTest()
    {
        // Deleted once per run, so files from an earlier run cannot be loaded by mistake.
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    protected SceneTest()
    {
        // Points the scripts' persistent data, such as settings.xml and saves, at DataPath.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Directory.CreateDirectory(DataPath);
        CultureInfo.CurrentCulture = Culture;
        GameState.Mode = GameMode.Game;
        GameState.GameTimeScale = 1;
        Scene.Build();
    }

    /// <summary>Numbers are written with a decimal comma from here on, as on many players' systems.</summary>
    protected static void UseDecimalComma()
    {
        // InvariantCulture is read-only, so a clone is changed instead.
        CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        culture.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = culture;
    }

    protected static bool Logged(string text)
    {
        // Matches any logged line that contains the text, so a test may pass just part of a
        // message.
        return Host.Logged.Exists(line => line.Contains(text));
    }
}

public class SceneTests : SceneTest
{
    [Fact]
    public void PlayedSceneFindsPathAroundWall()
    {
        Scene.AddWall(50, 40, 50, 60);
        Host.Frame();

        IntVector2[] path = AStar.GetPath(new Vector3(45, 0, 50), new Vector3(55, 0, 50));

        Assert.Equal(new IntVector2(55, 50), path[path.Length - 1]);
        // No cell of the wall, x 50 with z from 40 to 60, may appear in the path.
        Assert.DoesNotContain(path, cell => cell.x == 50 && cell.y >= 40 && cell.y <= 60);
    }

    [Fact]
    public void ExampleSavesLoadsAndQuitsInItsOwnProcess()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.RedirectStandardOutput = true;
        // The example gets a subfolder of its own, so its files do not mix with the tests' files.
        start.Environment["PERSISTENT_DATA_PATH"] = Path.Combine(DataPath, "example");
        using (Process example = Process.Start(start))
        {
            // Output is read to the end before waiting, since a full output pipe could otherwise
            // block the child process and the wait would never end.
            string output = example.StandardOutput.ReadToEnd();
            example.WaitForExit();

            Assert.Contains("Path around the wall: (45, 50)", output);
            Assert.Contains("Loaded fence 3 at (23.0, 0.0, 30.0), health 10", output);
            Assert.Contains("Quit: playing False", output);
        }
    }
}
