/*
 * Checks two camera features. The sepia, twirl and vortex effects must blit the frame in that
 * order, each through a material carrying the expected shader parameters. F12 must write PNG shots
 * numbered after the last file in the shots folder. The screenshot test learns that folder's name
 * from the DirectoryNotFoundException logged when it is absent. It then creates the folder and
 * seeds it with FFYL0007.png, so the next two presses must give FFYL0008 and FFYL0009.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EffectsAndScreenshotTests : SceneTest
{
    [Fact]
    public void EachEffectRendersTheFrameThroughItsMaterial()
    {
        GameObject camera = GameObject.Find("Camera Main");
        TwirlEffect twirl = camera.AddComponent<TwirlEffect>();
        twirl.shader = Shader.Find("Hidden/Twirl");
        twirl.angle = 30;
        camera.AddComponent<VortexEffect>().shader = Shader.Find("Hidden/Vortex");
        Host.Frame();

        // Blits are read in drawing order, and the sepia one comes before the two effects added
        // here.
        Material[] used = Host.Drawn.Where(drawing => drawing.Kind == "Blit").Select(drawing => (Material)drawing.Item).ToArray();
        Assert.Equal(new[] { "Hidden/Sepia Tone", "Hidden/Twirl", "Hidden/Vortex" }, used.Select(material => material.shader.name));
        Assert.Equal(30, used[1].GetFloat("_Angle"));
        Assert.Equal(new Vector2(0.5f, 0.5f), used[1].GetVector("_Center"));
        Assert.Equal(new Vector2(0.3f, 0.3f), used[1].GetVector("_Radius"));
        Assert.Equal(50, used[2].GetFloat("_Angle"));
        Assert.Equal(new Vector2(0.4f, 0.4f), used[2].GetVector("_Radius"));
    }

    /// <summary>The shots' folder is the author's fixed path: a folder of that name in the working directory.</summary>
    [Fact]
    public void F12WritesShotsNumberedAfterTheLastInTheFolder()
    {
        string workingDirectory = Directory.GetCurrentDirectory();
        // Moving into DataPath makes the relative folder from the message resolve there; the
        // finally block restores both the directory and the resolution.
        Directory.SetCurrentDirectory(DataPath);
        try
        {
            Screen.SetResolution(100, 50, false);
            Host.Press(KeyCode.F12);
            Host.Frame();
            // The capture group is the path quoted at the end of the exception message; an empty
            // match means no such error was logged.
            string folder = Regex.Match(Host.Logged.Last(), "DirectoryNotFoundException: .*'(.*)'").Groups[1].Value;
            Assert.NotEmpty(folder);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "FFYL0007.png"), "");

            Scene.Build();
            Host.Press(KeyCode.F12);
            Host.Frame();
            Host.Press(KeyCode.F12);
            Host.Frame();

            // The name is appended directly rather than through Path.Combine, so this relies on
            // the captured folder ending in a separator.
            byte[] shot = File.ReadAllBytes(folder + "FFYL0008.png");
            // In a PNG, the IHDR width is a big-endian int at byte 16 and the height at byte 20. A
            // 100 by 50 screen gives 400 by 200, four times each side.
            Assert.Equal(400, BinaryPrimitives.ReadInt32BigEndian(shot.AsSpan(16)));
            Assert.Equal(200, BinaryPrimitives.ReadInt32BigEndian(shot.AsSpan(20)));
            Assert.True(File.Exists(folder + "FFYL0009.png"));
            Directory.Delete(folder, true);
        }
        finally
        {
            Screen.SetResolution(1024, 768, false);
            Directory.SetCurrentDirectory(workingDirectory);
        }
    }
}
