/*
 * Places blocking objects and walls, then checks which A* grid cells they mark, when they mark
 * them and the boxes they draw. Add creates an object named after the component type at a ground
 * position. A BlockingObject marks the cell nearest its position plus Offset on the first frame,
 * unless blocking was already added or removed. A wall marks a rectangle including both corners
 * and marks it again half a second later, which a removed wall no longer does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GridMarkingTests : SceneTest
{
    static T Add<T>(float x, float z) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, 0, z);
        return go.AddComponent<T>();
    }

    [Fact]
    public void BlockingObjectMarksItsCellOnStartUnlessAlreadyAddedOrRemoved()
    {
        // The position plus Offset is (11.4, 22), which snaps to cell (11, 22).
        Add<BlockingObject>(10.4f, 20).Offset = new Vector2(1, 2);
        Add<BlockingObjectLevelBoundary>(30, 30);
        Add<BlockingObject>(12, 20).RemoveBlocking();
        Add<BlockingObject>(13, 20).AddBlocking(AStar.BlockingType.Fence);
        Host.Frame();

        Assert.Equal(AStar.BlockingType.Blocked, AStar.Instance.GetBlockingType(11, 22));
        Assert.Equal(AStar.BlockingType.Blocked, AStar.Instance.GetBlockingType(30, 30));
        Assert.Equal(AStar.BlockingType.Free, AStar.Instance.GetBlockingType(12, 20));
        Assert.Equal(AStar.BlockingType.Fence, AStar.Instance.GetBlockingType(13, 20));
    }

    [Fact]
    public void AreaMarksItsRangeAgainHalfASecondLater()
    {
        Scene.AddWall(10, 20, 12, 21);
        // Reserved marks cells 30 and 31 as reserved without blocking them, and NoDigging only
        // makes its cell undiggable.
        Scene.AddWall(30, 30, 31, 30).Type = BlockingAreaObject.BlockingType.Reserved;
        Scene.AddWall(40, 40, 40, 40).Type = BlockingAreaObject.BlockingType.NoDigging;
        Host.Frame();
        Assert.True(AStar.Instance.IsPositionBlocked(10, 20) && AStar.Instance.IsPositionBlocked(12, 21));
        Assert.False(AStar.Instance.IsPositionBlocked(13, 21));
        Assert.True(AStar.Instance.IsPositionReserved(31, 30) && !AStar.Instance.IsPositionBlocked(31, 30));
        Assert.False(AStar.Instance.IsPositionDiggable(40, 40));

        AStar.Instance.RemoveFromBlockingList(11, 20);
        // A cell cleared by hand stays free for 31 more frames and is blocked again on the next,
        // when the wall re-marks its range.
        Host.Frame(31);
        Assert.False(AStar.Instance.IsPositionBlocked(11, 20));
        Host.Frame();
        Assert.True(AStar.Instance.IsPositionBlocked(11, 20));
    }

    [Fact]
    public void RemovedAreaStaysClearAfterThePendingMark()
    {
        BlockingAreaObject area = Scene.AddWall(10, 20, 12, 21);
        Host.Frame();
        area.RemoveBlocking();
        Host.Frame(40);

        Assert.False(AStar.Instance.IsPositionBlocked(11, 20));
    }

    [Fact]
    public void ReversedAreaLogsItsError()
    {
        // Here x runs backwards from 12 to 10, which is logged as an error naming the wall.
        Scene.AddWall(12, 20, 10, 20);
        Host.Frame();

        Assert.True(Logged("Blocking Area for Wall wrongly defined!"));
    }

    [Fact]
    public void EditorBoxesAreDrawnInTheirColoursOnlyInEditMode()
    {
        Add<BlockingObject>(10.4f, 20).Offset = new Vector2(1, 2);
        Add<BlockingObjectLevelBoundary>(30, 30).Offset = new Vector2(1, 2);
        Scene.AddWall(9, 20, 11, 22).Type = BlockingAreaObject.BlockingType.NoDigging;

        // With argument true nothing is drawn; with false each of the three objects draws one
        // cube.
        Host.DrawGizmos(true);
        Assert.Empty(Host.Drawn);

        Host.DrawGizmos(false);
        Drawing[] cubes = Host.Drawn.Where(drawing => drawing.Kind == "DrawCube").ToArray();
        Assert.Equal(3, cubes.Length);
        // The blocking object's cube sits at its snapped cell (11, 22), while the boundary's stays
        // at (30, 30) despite its Offset. The NoDigging wall spanning 9 to 11 by 20 to 22 is
        // centred at (10, 21), sized 3 by 1 by 3 and drawn blue; the other two are red.
        Assert.Contains(cubes, cube => cube.From == new Vector3(11, 0.5f, 22) && cube.Color.r == 1);
        Assert.Contains(cubes, cube => cube.From == new Vector3(30, 0.5f, 30) && cube.Color.r == 1);
        Assert.Contains(cubes, cube => cube.From == new Vector3(10, 0.5f, 21) && cube.To == new Vector3(3, 1, 3) && cube.Color.b == 1);
    }
}
