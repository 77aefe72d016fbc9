/*
 * Tests of AStar pathfinding on the grid built by the scene. Walls, fences, gates and reserved
 * areas are placed, a frame is run so the grid takes them in, and then GetPath, PathExists and the
 * Helper position queries are checked against the weight classes for characters, animals, zombies
 * and bikers. Most tests route between West and East across column x 50, where the obstacles are
 * placed.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class PathfindingTests : SceneTest
{
    /// <summary>
    /// West and East are both on row z 50, ten cells either side of the obstacle column, and 20
    /// cells apart.
    /// </summary>
    static readonly Vector3 West = new Vector3(40, 0, 50);
    static readonly Vector3 East = new Vector3(60, 0, 50);

    static IntVector2 Last(IntVector2[] path)
    {
        // Throws IndexOutOfRangeException on an empty path, so it is only used where a path is
        // expected.
        return path[path.Length - 1];
    }

    static void AddGate(int x, int z)
    {
        GameObject gate = new GameObject("Gate");
        gate.transform.position = new Vector3(x, 0, z);
        // The gate is only a BlockingObject with the FenceGate type, so which walkers may pass is
        // decided by each weight class.
        gate.AddComponent<BlockingObject>().AddBlocking(AStar.BlockingType.FenceGate);
    }

    /// <summary>A wall across the whole walkable grid at x 50, with one cell left open at z 50.</summary>
    static void AddWallWithHole()
    {
        // The two walls stop at z 49 and start again at z 51, so cell (50, 50) is the only gap.
        Scene.AddWall(50, 1, 50, 49);
        Scene.AddWall(50, 51, 50, 98);
    }

    [Fact]
    public void GatePassesCharactersButNotAnimalsOrZombies()
    {
        AddWallWithHole();
        AddGate(50, 50);
        // A reserved area on the gate cell itself, which does not stop a character from using the
        // gate.
        Scene.AddWall(50, 50, 50, 50).Type = BlockingAreaObject.BlockingType.Reserved;
        Host.Frame();

        Assert.Contains(new IntVector2(50, 50), AStar.GetPath(West, East, new BaseCharacterWeight()));
        // Unreachable: the route ends at the reached cell nearest the target.
        Assert.Equal(new IntVector2(49, 50), Last(AStar.GetPath(West, East, new AnimalWeight())));
        Assert.Equal(new IntVector2(49, 50), Last(AStar.GetPath(West, East, new ZombieWeight())));
    }

    [Fact]
    public void ZombiesGoAroundFencesUnlessEveryDetourCostsMore()
    {
        // Five fence cells at x 50, z 48 to 52. With the rest of the column open, a zombie walks
        // around them.
        for (int z = 48; z <= 52; z++)
        {
            Scene.AddFence(50, z);
        }
        Host.Frame();
        Assert.DoesNotContain(AStar.GetPath(West, East, new ZombieWeight()), cell => cell.x == 50 && cell.y >= 48 && cell.y <= 52);

        // The walls close the column everywhere except the fenced cells, so every route east must
        // cross a fence. The zombie then reaches (60, 50) through x 50.
        Scene.AddWall(50, 1, 50, 47);
        Scene.AddWall(50, 53, 50, 98);
        Host.Frame();
        IntVector2[] path = AStar.GetPath(West, East, new ZombieWeight());
        Assert.Equal(new IntVector2(60, 50), Last(path));
        Assert.Contains(path, cell => cell.x == 50);
    }

    [Fact]
    public void BikersNeverEnterRowsFrom54()
    {
        // The target at z 70 lies beyond row 54, so the path is not empty but stops short of the
        // target and stays below 54.
        IntVector2[] path = AStar.GetPath(West, new Vector3(60, 0, 70), new BikerAttackWeight());

        Assert.NotEmpty(path);
        Assert.All(path, cell => Assert.True(cell.y < 54));
    }

    [Fact]
    public void ReservedCellsCostDouble()
    {
        Scene.AddWall(45, 45, 55, 55).Type = BlockingAreaObject.BlockingType.Reserved;
        Host.Frame();

        Assert.DoesNotContain(AStar.GetPath(West, East, new BaseCharacterWeight()), cell => AStar.Instance.IsPositionReserved(cell.x, cell.y));
        // 21 cells is the straight row from x 40 to 60 inclusive, so the call without a weight
        // goes right through the reserved square.
        Assert.Equal(21, AStar.GetPath(West, East).Length);
    }

    [Fact]
    public void BlockedTargetIsWalkedTowardTheOrigin()
    {
        Scene.AddWall(50, 40, 50, 60);
        Host.Frame();

        // The target (50, 50) is on the wall. From a far origin and from a near one, the path ends
        // at (49, 50), the free cell on the origin's side.
        Assert.Equal(new IntVector2(49, 50), Last(AStar.GetPath(new Vector3(20, 0, 50), new Vector3(50, 0, 50))));
        Assert.Equal(new IntVector2(49, 50), Last(AStar.GetPath(new Vector3(45, 0, 50), new Vector3(50, 0, 50))));
    }

    [Fact]
    public void OffGridOriginOrTargetGivesNoPathAndLogs()
    {
        // x -1 and x 100 lie off the grid, so each call returns an empty path and logs the side
        // that failed.
        Assert.Empty(AStar.GetPath(new Vector3(-1, 0, 50), East));
        Assert.True(Logged("Searching Path from"));
        Assert.Empty(AStar.GetPath(West, new Vector3(100, 0, 50)));
        Assert.True(Logged("Searching Path to (100.0, 0.0, 50.0) not supported"));
    }

    [Fact]
    public void PathExistsFollowsTheIslands()
    {
        // A wall from z 0 to 99 splits the grid into two islands, so West cannot reach East but
        // can still reach any cell on its own side.
        BlockingAreaObject wall = Scene.AddWall(50, 0, 50, 99);
        Host.Frame();
        Assert.False(AStar.PathExists(West, East));
        Assert.True(AStar.PathExists(West, new Vector3(10, 0, 10)));

        // No frame is run after the removal, so PathExists must see the change at once.
        wall.RemoveBlocking();
        Assert.True(AStar.PathExists(West, East));
    }

    [Fact]
    public void IslandsOfAnOpenGridAreBuiltOnASmallStack()
    {
        // One marked cell on the edge: the grid is made here, and its islands are left stale for the search thread.
        Scene.AddWall(50, 0, 50, 0);
        Host.Frame();
        bool exists = false;
        // The search thread gets only 1 << 18 = 262144 bytes of stack, and building the islands of
        // the nearly open grid must fit in it. The result is read only after Join.
        Thread search = new Thread(() => exists = AStar.PathExists(West, East), 1 << 18);
        search.Start();
        search.Join();

        Assert.True(exists);
    }

    [Fact]
    public void LengthCountsStraightAndDiagonalSteps()
    {
        // (1,1) to (2,1) is straight and adds 1, (2,1) to (3,2) is diagonal and adds about 1.414,
        // and the repeated (3,2) adds 0, giving 2.414 to three places. One cell gives 0.
        Assert.Equal(2.414f, AStar.GetLength(new[] { new IntVector2(1, 1), new IntVector2(2, 1), new IntVector2(3, 2), new IntVector2(3, 2) }), 3);
        Assert.Equal(0, AStar.GetLength(new[] { new IntVector2(1, 1) }));
    }

    [Fact]
    public void NearestNeighbourIsTheFreeCellWithTheShortestPath()
    {
        Scene.AddWall(50, 40, 50, 60);
        Host.Frame();

        // The target cell is on the wall, so the result is the free neighbour with the shortest
        // path from West, which is (49, 50).
        Assert.Equal(new Vector3(49, 0, 50), Helper.GetNearestNeighbour(new Vector3(50, 0, 50), West, new BaseCharacterWeight()));
    }

    [Fact]
    public void NearestFreePositionSkipsBlockedAndReservedCells()
    {
        Scene.AddWall(50, 40, 50, 60);
        Scene.AddWall(51, 50, 51, 50).Type = BlockingAreaObject.BlockingType.Reserved;
        Host.Frame();

        // (50.4, 50.2) falls on the wall. Its neighbour (51, 50) is reserved, so (51, 51) is
        // chosen. A point on free ground, (40.2, 49.8), comes back as the cell (40, 50).
        Assert.Equal(new Vector3(51, 0, 51), Helper.FindNearestFreePosition(new Vector3(50.4f, 0, 50.2f)));
        Assert.Equal(new Vector3(40, 0, 50), Helper.FindNearestFreePosition(new Vector3(40.2f, 0, 49.8f)));
    }
}
