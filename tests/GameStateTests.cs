/*
 * Exercises the shared game state: game time, the difficulty modifier, time scale changes, the
 * mouse-over-GUI and mouse-down flags, the new-game reset, the version string and the resolution.
 * MessageCounter is added to scene objects. Each Update it records the mouse-down flag before and
 * after MouseDownUsed, and it counts OnMouseDown and OnGameTimeScaleChange messages. Count is a
 * coroutine that bumps a shared counter on each resumption, so a pause shows up as an unchanged
 * count.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>Counts the messages that the scripts send to an object.</summary>
public class MessageCounter : MonoBehaviour
{
    public int MouseDowns, TimeScaleChanges;
    public bool MouseDown, MouseDownAfterUse;

    void Update()
    {
        // Reading, marking as used and reading again within one Update shows whether use clears
        // the flag at once for later readers.
        MouseDown = GameState.IsMouseDown(0);
        GameState.MouseDownUsed();
        MouseDownAfterUse = GameState.IsMouseDown(0);
    }

    void OnMouseDown()
    {
        MouseDowns++;
    }

    void OnGameTimeScaleChange()
    {
        TimeScaleChanges++;
    }
}

public class GameStateTests : SceneTest
{
    /// <summary>
    /// steps is a one-element array so the test sees the count by reference, since an iterator
    /// method cannot take a ref parameter.
    /// </summary>
    static IEnumerable Count(int[] steps)
    {
        while (true)
        {
            steps[0]++;
            yield return null;
        }
    }

    [Fact]
    public void TimeAdvancesInGameAndCutsceneOnlyScaledByTheTimeScale()
    {
        float start = GameState.Time;
        // The assertions take 64 frames to be one unit of game time. Map mode adds nothing over
        // its 64 frames, and Cutscene at scale 0.5 adds half a unit, giving start + 1.5.
        Host.Frame(64);
        Assert.Equal(start + 1, GameState.Time, 3);

        GameState.Mode = GameMode.Map;
        Host.Frame(64);
        Assert.Equal(start + 1, GameState.Time, 3);

        GameState.Mode = GameMode.Cutscene;
        GameState.SetTimeScale(0.5f);
        Host.Frame(64);
        GameState.SetTimeScale(1);
        Assert.Equal(start + 1.5f, GameState.Time, 3);
    }

    [Fact]
    public void DifficultyIsClampedAndRecoversInGame()
    {
        GameState.ReduceDifficulty();
        // A call with no argument lowers the modifier from 1 to 0.8. Lowering by 1 more stops at
        // the floor of 0.5.
        Assert.Equal(0.8f, GameState.DifficultyModifier, 3);
        GameState.ReduceDifficulty(1);
        Assert.Equal(0.5f, GameState.DifficultyModifier);

        // Half the range comes back in an hour of game time.
        Host.Frame(64);
        // From the floor, the expected rise over these 64 frames lies between 0.0001 and 0.0002.
        Assert.InRange(GameState.DifficultyModifier, 0.5001f, 0.5002f);
    }

    [Fact]
    public void TimeScaleZeroPausesCoroutinesAndTellsTheHighlights()
    {
        MessageCounter counter = Scene.AddFence(20, 30).gameObject.AddComponent<MessageCounter>();
        int[] steps = new int[1];
        CM.Start(Count(steps));

        // At scale zero the coroutine must not advance over three frames; back at scale 1, it
        // advances once per frame. Each SetTimeScale call sends one OnGameTimeScaleChange to the
        // fence's counter, hence two.
        GameState.SetTimeScale(0);
        int paused = steps[0];
        Host.Frame(3);
        Assert.Equal(paused, steps[0]);

        GameState.SetTimeScale(1);
        Host.Frame(3);
        Assert.Equal(paused + 3, steps[0]);
        Assert.Equal(2, counter.TimeScaleChanges);
    }

    [Fact]
    public void MouseOverGuiSendsOnMouseExitToTheHighlights()
    {
        MouseOverHighlight highlight = Scene.AddFence(20, 30).GetComponent<MouseOverHighlight>();
        Host.Frame();
        highlight.SendMessage("OnMouseEnter");
        Assert.True(highlight.IsMouseOver() && highlight.IsHighlighted());

        // Setting the flag clears the highlight's mouse-over and highlight state immediately. The
        // flag then survives one frame and is cleared on the next, so it has to be set every frame
        // to hold.
        GameState.IsMouseOverGui = true;
        Assert.False(highlight.IsMouseOver() || highlight.IsHighlighted());
        Host.Frame();
        Assert.True(GameState.IsMouseOverGui);
        Host.Frame();
        Assert.False(GameState.IsMouseOverGui);
    }

    [Fact]
    public void MouseDownUsedHoldsUntilLateUpdate()
    {
        MessageCounter counter = new GameObject("Mouse").AddComponent<MessageCounter>();
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Assert.True(counter.MouseDown);
        Assert.False(counter.MouseDownAfterUse);

        // A second press on the next frame reads as down again, so the used mark set in Update
        // lasts only within its own frame.
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Assert.True(counter.MouseDown);
    }

    [Fact]
    public void NewGameVersionAndResolution()
    {
        GameState.Time = 5;
        GameState.DishesAccepted = 2;
        GameState.DifficultyModifier = 0.5f;
        GameState.OnStartNewGame();
        Assert.Equal(0, GameState.Time);
        Assert.Equal(0, GameState.DishesAccepted);
        Assert.Equal(1, GameState.DifficultyModifier);

        Assert.Equal("1.0.10 - DevMode", GameState.StringVersion);

        GameState.SetResolution(800, 600, false);
        // A windowed 800 by 600 comes back as 796 by 560, 4 and 40 smaller, while a full-screen
        // 1024 keeps its width.
        Assert.Equal(796, Screen.width);
        Assert.Equal(560, Screen.height);
        GameState.SetResolution(1024, 768, true);
        Assert.Equal(1024, Screen.width);
    }
}
