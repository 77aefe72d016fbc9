/*
 * Tests of Settings. Values of each kind are saved to settings.xml and loaded back, a hand-written
 * file with unparsable numbers is loaded, and the tutorial and peaceful modes are checked to
 * persist. Forget deletes keys before each load, so loaded values cannot clash with keys still
 * held, and again at the end, so later tests start without them.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    /// <summary>Load adds what it reads, so keys still held would clash with it.</summary>
    static void Forget(params string[] keys)
    {
        foreach (string key in keys)
        {
            Settings.DeleteKey(key);
        }
        // The two mode keys are always removed as well, so GameState falls back to its defaults.
        Settings.DeleteKey("TutorialMode");
        Settings.DeleteKey("PeacefulMode");
    }

    [Fact]
    public void ValuesOfEachKindAreSavedAndLoadedBack()
    {
        UseDecimalComma();
        Settings.SetInt("Volume", 7);
        Settings.SetBool("Fullscreen", true);
        Settings.SetString("Name", "Ann");
        Settings.SetFloat("Speed", 1.5f);
        Settings.Save();
        Assert.True(File.Exists(Path.Combine(DataPath, "settings.xml")));

        Forget("Volume", "Fullscreen", "Name", "Speed");
        Assert.False(Settings.HasKey("Volume") || Settings.HasKey("Name") || Settings.HasKey("Speed"));
        // With the key gone, the default passed in is returned.
        Assert.Equal(-1, Settings.GetInt("Volume", -1));
        Settings.Load();

        Assert.Equal(7, Settings.GetInt("Volume"));
        Assert.True(Settings.GetBool("Fullscreen"));
        Assert.Equal("Ann", Settings.GetString("Name"));
        Assert.Equal(1.5f, Settings.GetFloat("Speed"));
        Forget("Volume", "Fullscreen", "Name", "Speed");
    }

    [Fact]
    public void UnparsableNumbersLogTheirWarning()
    {
        Forget("Volume", "Speed");
        // A settings file written by hand, in which the int and the float cannot be parsed.
        File.WriteAllText(Path.Combine(DataPath, "settings.xml"), "<Settings Version=\"1\"><StringValues />"
            + "<IntValues><Element><Key>Volume</Key><Value>loud</Value></Element></IntValues>"
            + "<FloatValues><Element><Key>Speed</Key><Value>fast</Value></Element></FloatValues></Settings>");
        Settings.Load();

        Assert.True(Logged("Couldn't parse 'loud' as int for 'Volume'"));
        Assert.True(Logged("Couldn't parse 'fast' as float for 'Speed'"));
        // An unparsable int is stored as 0, so the default -1 is not used.
        Assert.Equal(0, Settings.GetInt("Volume", -1));
        Forget("Volume", "Speed");
    }

    [Fact]
    public void TutorialAndPeacefulModesPersist()
    {
        Forget();
        Assert.Equal(TutorialMode.ForBeginners, GameState.TutorialMode);
        Assert.False(GameState.PeacefulMode);

        GameState.TutorialMode = TutorialMode.ForProfressionals;
        GameState.PeacefulMode = true;
        Forget();
        Settings.Load();

        Assert.Equal(TutorialMode.ForProfressionals, GameState.TutorialMode);
        Assert.True(GameState.PeacefulMode);
        Forget();
    }
}
