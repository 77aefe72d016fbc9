/*
 * Drives the pathfinding debugger through a scene. A path request whose last argument is true
 * opens a "Debug Pathfinding" object a frame later, pausing time and switching to menu mode. Its
 * buttons then step the search, draw its state, resume play and close it. CellsMarked counts the
 * grid cells holding a given open or closed mark, so each step's effect can be counted.
 */
using UnityEngine;
using Xunit;

public class DebuggerTests : SceneTest
{
    static int CellsMarked(int mark)
    {
        int count = 0;
        foreach (int value in AStar.Instance.GetWhichList())
        {
            // Grid values are stored shifted by the offset from GetWhichListOffset, so subtracting
            // it recovers the mark compared here.
            if (value - AStar.Instance.GetWhichListOffset() == mark) count++;
        }
        return count;
    }

    [Fact]
    public void ButtonsStepReleaseAndEndTheSearch()
    {
        Scene.AddWall(50, 40, 50, 60);
        Host.Frame();
        Assert.NotEmpty(AStar.GetPath(new Vector3(45, 0, 50), new Vector3(55, 0, 50), null, true));
        Assert.Null(GameObject.Find("Debug Pathfinding"));

        // The debugger object appears only on the frame after the request, which is why it was
        // still absent just above.
        Host.Frame();
        Assert.NotNull(GameObject.Find("Debug Pathfinding"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(GameMode.Menu, GameState.Mode);
        Assert.Equal(1, CellsMarked((int)AStarListOffset.Open));

        Host.Click("Next Step");
        Host.Frame(2);
        // Closed cells accumulate: one after Next Step, then eleven after a further Next 10 Step.
        Assert.Equal(1, CellsMarked((int)AStarListOffset.Closed));
        Host.Click("Next 10 Step");
        Host.Frame(2);
        Assert.Equal(11, CellsMarked((int)AStarListOffset.Closed));

        // Among the drawings, the test expects wire cubes with full green and no blue and with
        // full blue and no green, plus white and yellow lines.
        Host.DrawGizmos(true);
        Assert.Contains(Host.Drawn, drawing => drawing.Kind == "DrawWireCube" && drawing.Color.g == 1 && drawing.Color.b == 0);
        Assert.Contains(Host.Drawn, drawing => drawing.Kind == "DrawWireCube" && drawing.Color.b == 1 && drawing.Color.g == 0);
        Assert.Contains(Host.Drawn, drawing => drawing.Kind == "DrawLine" && drawing.Color.r == 1 && drawing.Color.g == 1 && drawing.Color.b == 1);
        Assert.Contains(Host.Drawn, drawing => drawing.Kind == "DrawLine" && drawing.Color.r == 1 && drawing.Color.g == 1 && drawing.Color.b == 0);

        Host.Click("Walk Path");
        Host.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(GameMode.Game, GameState.Mode);

        Host.Click("Finish Debug");
        Host.Frame();
        Assert.Null(GameObject.Find("Debug Pathfinding"));
    }
}
