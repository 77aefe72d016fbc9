/*
 * Finds routes on a fixed 100 by 100 grid with A*, held by one lazily created hidden AStar
 * component whose arrays every search and every weight class share. Callers mark cells as blocked
 * (with a fence or gate kind), reserved or no-dig, and each blocking change marks the island
 * labels stale so they are rebuilt before the next search or existence check. CalcPath moves a
 * blocked target to a nearby cell, seeds the open list with the origin, repeats StepCalcPath until
 * the target is reached or the list empties, then walks Parents back to the origin. Step costs
 * come from GetNeighbours, scaled by a BaseCharacterWeight when one is given, and the same
 * stepping drives a frame-by-frame debug run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid cell coordinate; y holds the world z axis, as every Vector3 conversion in AStar shows.
/// </summary>
public struct IntVector2
{
    public int x, y;
    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Straight-line distance, e.g. (0,0) to (3,4) gives 5; used only to pick the neighbour closest
    /// to the origin when the target is blocked.
    /// </summary>
    public static float Distance(IntVector2 a, IntVector2 b)
    {
        int diffX = a.x - b.x;
        int diffY = a.y - b.y;
        return Mathf.Sqrt(diffX * diffX + diffY * diffY);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}

/// <summary>
/// A candidate neighbour cell and its step cost: 10 straight or 14 diagonal, times the character
/// weight; a cost of 0 marks it impassable.
/// </summary>
public struct AStarNodeNeighbours
{
    public IntVector2 pos;
    public int g;
    public AStarNodeNeighbours(int x, int y, int g)
    {
        pos.x = x;
        pos.y = y;
        this.g = g;
    }
}

public class AStar : MonoBehaviour
{
    public const int Width = 100;
    public const int Height = 100;

    static private AStar instance;
    static private bool IsShuttingDown = false;
    /// <summary>
    /// Built on first use with Init already run, hidden and not saved with the scene; after
    /// OnApplicationQuit it returns null rather than building a new object during teardown.
    /// </summary>
    static public AStar Instance
    {
        get
        {
            if (IsShuttingDown)
                return null;

            if (instance == null)
            {
                GameObject go = new GameObject();
                instance = go.AddComponent<AStar>();
                instance.Init();
                go.name = "AStar";
                go.hideFlags = HideFlags.HideAndDontSave;
            }

            return instance;
        }
    }

    /// <summary>
    /// With debugPath the stepping coroutine is also started, but it first waits a frame, so the
    /// returned path still comes from CalcPath and the debug run then reuses the same search
    /// arrays.
    /// </summary>
    static public IntVector2[] GetPath(Vector3 origin, Vector3 target, BaseCharacterWeight character = null, bool debugPath = false)
    {
        if (debugPath)
        {
            Instance.StartCoroutine(Instance.CalcPathDebug(origin, target, character));
        }

        return Instance.CalcPath(origin, target, character);
    }

    /// <summary>
    /// Answers from island labels built with plain blocking, where any non-Free cell, gates
    /// included, is a wall; character weights play no part.
    /// </summary>
    static public bool PathExists(Vector3 origin, Vector3 target)
    {
        return Instance.ArePositionsOnSameIsland(origin, target);
    }

    /// <summary>
    /// Sums step lengths: 1 per straight step, about the square root of 2 per diagonal, nothing for
    /// a repeated cell; e.g. (1,1), (2,1), (3,2) gives 2.414. Fewer than two cells gives 0.
    /// </summary>
    static public float GetLength(IntVector2[] path)
    {
        float length = 0;

        for (int i = 1; i < path.Length; ++i)
        {
            int diffX = path[i].x - path[i - 1].x;
            int diffY = path[i].y - path[i - 1].y;

            if ((diffX == 0 && diffY != 0) || (diffX != 0 && diffY == 0))
            {
                length += 1;
            }
            else if (diffX != 0 && diffY != 0)
            {
                length += 1.41421356F;
            }
        }

        return length;
    }

    //PathFinding Algorithmus
    int WhichListOffset;
    /// <summary>
    /// Per-search markers: offset+1 means open, offset+2 closed, any smaller value untouched by the
    /// current search; raising the offset by 3 per search resets every cell without clearing the
    /// array.
    /// </summary>
    int[,] WhichList;
    /// <summary>
    /// H and G per cell for the current search; their sum is the F that orders OpenList.
    /// </summary>
    int[,] HValues;
    int[,] GValues;
    /// <summary>
    /// 0 for blocked cells, otherwise an island id from 1 upward; valid only while
    /// arePathIslandsCurrent is true.
    /// </summary>
    int[,] PathIslands;

    bool arePathIslandsCurrent = false;

    IntVector2[,] Parents;         //Speichert den Vorgänger eines Kindknotens.
    /// <summary>
    /// Sorted by F descending, so the cheapest node sits at the end and is removed without shifting
    /// the rest.
    /// </summary>
    List<IntVector2> OpenList;
    BlockingType[,] BlockingList;
    bool[,] ReservedList;
    bool[,] NoDiggingList;
    /// <summary>
    /// Cell the search actually aims for, possibly moved off a blocked target; CalcHValue measures
    /// toward it.
    /// </summary>
    IntVector2 CurrentTarget;
    /// <summary>
    /// Closed cell with the lowest H so far; the path is traced from here when the target is never
    /// reached.
    /// </summary>
    IntVector2 NearestPosition;

    /// <summary>
    /// Any value other than Free counts as blocked for IsPositionBlocked, the islands and the
    /// diagonal check; only the weight classes tell Fence and FenceGate apart.
    /// </summary>
    public enum BlockingType
    {
        Free,
        Blocked,
        Fence,
        FenceGate
    }

    public void ClearBlockingList()
    {
        for (int i = 0; i < BlockingList.GetLength(0); ++i)
        {
            for (int j = 0; j < BlockingList.GetLength(1); ++j)
            {
                BlockingList[i, j] = BlockingType.Free;
            }
        }
    }

    public void ClearNoDiggingList()
    {
        for (int i = 0; i < NoDiggingList.GetLength(0); ++i)
        {
            for (int j = 0; j < NoDiggingList.GetLength(1); ++j)
            {
                NoDiggingList[i, j] = false;
            }
        }
    }

    /// <summary>
    /// These getters hand out the live arrays, not copies, so a caller's writes skip clamping and
    /// do not mark the islands stale.
    /// </summary>
    public BlockingType[,] GetBlockingList()
    {
        return BlockingList;
    }

    public bool[,] GetReservedList()
    {
        return ReservedList;
    }

    public bool[,] GetNoDiggingList()
    {
        return NoDiggingList;
    }

    /// <summary>
    /// Must run before any list access; the Instance getter calls it once right after creating the
    /// component.
    /// </summary>
    private void Init()
    {
        WhichList = new int[Width, Height];
        HValues = new int[Width, Height];
        GValues = new int[Width, Height];
        Parents = new IntVector2[Width, Height];
        OpenList = new List<IntVector2>();
        BlockingList = new BlockingType[Width, Height];
        ReservedList = new bool[Width, Height];
        NoDiggingList = new bool[Width, Height];
        PathIslands = new int[Width, Height];
    }

    /// <summary>
    /// Blocked cells get 0 and free ones -1, then each still-unlabelled cell seeds a flood fill
    /// with the next id, so ids count up from 1 in x-major scan order.
    /// </summary>
    private void CalculatePathIslands()
    {
        for (int x = 0; x < Width; ++x)
        {
            for (int y = 0; y < Height; ++y)
            {
                PathIslands[x, y] = -1;
                if (IsPositionBlocked(x, y))
                {
                    PathIslands[x, y] = 0;
                }
            }
        }

        int islandId = 1;
        for (int x = 0; x < Width; ++x)
        {
            for (int y = 0; y < Height; ++y)
            {
                if (PathIslands[x, y] == -1)
                {
                    FloodFillPathIsland(x, y, islandId);
                    ++islandId;
                }
            }
        }

        arePathIslandsCurrent = true;
    }

    /// <summary>
    /// A four-way fill is enough: the search steps diagonally only when both adjacent straight
    /// cells are free, so every diagonal move stays inside one four-connected island. The cells
    /// still to visit wait on a stack of their own, as an open grid would nest too deep for the
    /// call stack.
    /// </summary>
    private void FloodFillPathIsland(int x, int y, int islandId)
    {
        Stack<IntVector2> cells = new Stack<IntVector2>();
        cells.Push(new IntVector2(x, y));

        while (cells.Count > 0)
        {
            IntVector2 cell = cells.Pop();
            x = cell.x;
            y = cell.y;

            if (x < 0 || x >= Width || y < 0 || y >= Height)
                continue;

            if (PathIslands[x, y] == -1)
            {
                PathIslands[x, y] = islandId;

                cells.Push(new IntVector2(x - 1, y));
                cells.Push(new IntVector2(x + 1, y));
                cells.Push(new IntVector2(x, y - 1));
                cells.Push(new IntVector2(x, y + 1));
            }
        }
    }

    private void OnApplicationQuit()
    {
        IsShuttingDown = true;
    }

    public void AddToNoDiggingList(int x, int y)
    {
        AddToList(x, y, ref NoDiggingList);
    }

    public void RemoveFromNoDiggingList(int x, int y)
    {
        RemoveFromList(x, y, ref NoDiggingList);
    }

    public void AddToBlockingList(int x, int y)
    {
        AddToBlockingList(x, y, BlockingType.Blocked);
    }

    /// <summary>
    /// Out-of-range coordinates are clamped to the border, e.g. (-3, 120) writes cell (0, 99);
    /// every blocking change marks the islands stale.
    /// </summary>
    public void AddToBlockingList(int x, int y, BlockingType type)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        BlockingList[x, y] = type;

        arePathIslandsCurrent = false;
    }

    public void RemoveFromBlockingList(int x, int y)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        BlockingList[x, y] = BlockingType.Free;

        arePathIslandsCurrent = false;
    }

    /// <summary>
    /// Converts world space with Helper.GetGridPosition, then rounds x and z to a cell.
    /// </summary>
    public bool IsPositionBlocked(Vector3 position)
    {
        position = Helper.GetGridPosition(position);
        return IsPositionBlocked(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z));
    }

    /// <summary>
    /// Rounds x and z of the given position as they stand and treats a weight of 0 as blocked.
    /// </summary>
    public bool IsPositionBlocked(Vector3 position, BaseCharacterWeight weight)
    {
        return (weight.GetPathWeight(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z)) == 0);
    }

    public BlockingType GetBlockingType(Vector3 position)
    {
        position = Helper.GetGridPosition(position);
        return GetBlockingType(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z));
    }

    public BlockingType GetBlockingType(int x, int y)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        return BlockingList[x, y];
    }

    /// <summary>
    /// True for Blocked, Fence and FenceGate alike.
    /// </summary>
    public bool IsPositionBlocked(int x, int y)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        return (BlockingList[x, y] != BlockingType.Free);
    }

    public bool IsPositionDiggable(int x, int y)
    {
        return !ContainsPosition(x, y, ref NoDiggingList);
    }

    /// <summary>
    /// Reservations leave the islands untouched; they only raise the weight classes' cost to 2.
    /// </summary>
    public void AddToReservedList(int x, int y)
    {
        AddToList(x, y, ref ReservedList);
    }
    public void RemoveFromReservedList(int x, int y)
    {
        RemoveFromList(x, y, ref ReservedList);
    }
    public bool IsPositionReserved(int x, int y)
    {
        return ContainsPosition(x, y, ref ReservedList);
    }
    public bool IsPositionReserved(Vector3 position)
    {
        return ContainsPosition(position, ref ReservedList);
    }

    public bool IsPositionFree(int x, int y)
    {
        return !ContainsPosition(x, y, ref ReservedList) && !IsPositionBlocked(x, y);
    }

    public bool IsPositionFree(Vector3 position)
    {
        return !ContainsPosition(position, ref ReservedList) && !IsPositionBlocked(position);
    }

    /// <summary>
    /// Clamps with BlockingList's size, which matches every bool grid Init creates.
    /// </summary>
    private void AddToList(int x, int y, ref bool[,] list)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        list[x, y] = true;
    }

    private void RemoveFromList(int x, int y, ref bool[,] list)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        list[x, y] = false;
    }

    private bool ContainsPosition(int x, int y, ref bool[,] list)
    {
        x = Mathf.Clamp(x, 0, BlockingList.GetLength(0) - 1);
        y = Mathf.Clamp(y, 0, BlockingList.GetLength(1) - 1);
        return list[x, y];
    }

    private bool ContainsPosition(Vector3 position, ref bool[,] list)
    {
        position = Helper.GetGridPosition(position);
        return ContainsPosition(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z), ref list);
    }

    /// <summary>
    /// Checks the in-bounds neighbours of target, blocked or not, and returns the one closest to
    /// origin by straight distance; on a tie the earlier candidate in GetNeighbours order wins.
    /// </summary>
    private IntVector2 GetNearestNeighbour(IntVector2 origin, IntVector2 target)
    {
        AStarNodeNeighbours[] positions = GetNeighbours(target, null);
        IntVector2 nearestPosition = positions[0].pos;
        float nearestDistance = IntVector2.Distance(origin, nearestPosition);
        for (int i = 1; i < positions.Length; ++i)
        {
            float distance = IntVector2.Distance(origin, positions[i].pos);
            if (distance < nearestDistance)
            {
                nearestPosition = positions[i].pos;
                nearestDistance = distance;
            }
        }

        return nearestPosition;
    }

    /// <summary>
    /// Rebuilds stale islands first; positions are not clamped, so both must map inside the grid.
    /// </summary>
    public bool ArePositionsOnSameIsland(Vector3 origin, Vector3 target)
    {
        if (!arePathIslandsCurrent)
        {
            CalculatePathIslands();
        }

        target = Helper.GetGridPosition(target); target.y = 0;
        origin = Helper.GetGridPosition(origin); origin.y = 0;

        // Blocked cells all hold 0, which is no island.
        int targetIsland = PathIslands[Mathf.RoundToInt(target.x), Mathf.RoundToInt(target.z)];
        return targetIsland != 0 && targetIsland == PathIslands[Mathf.RoundToInt(origin.x), Mathf.RoundToInt(origin.z)];
    }

    /// <summary>
    /// Same setup as CalcPath, but each StepCalcPath waits until debug.nextStepCounter is positive
    /// and consumes one unit; it allows 100000 steps and builds no path, leaving results in the
    /// shared arrays for inspection.
    /// </summary>
    private System.Collections.IEnumerator CalcPathDebug(Vector3 origin, Vector3 target, BaseCharacterWeight character)
    {
        // Waiting one frame lets the synchronous CalcPath in GetPath finish before this run
        // overwrites the shared search state.
        yield return null;

        GameObject debugObject = new GameObject("Debug Pathfinding");
        DebugPathfinding debug = debugObject.AddComponent<DebugPathfinding>();

        //origin und target muessen in der Liste liegen
        if (origin.x < 0 || origin.z < 0)
        {
            Debug.LogError("Searching Path from " + origin + " not supported!");
            yield break;
        }

        if (target.x < 0 || target.z < 0 || target.x >= Width || target.z >= Height)
        {
            Debug.LogError("Searching Path to " + target + " not supported!");
            yield break;
        }

        origin = Helper.GetGridPosition(origin);
        target = Helper.GetGridPosition(target);

        if (origin == target) yield break;

        CurrentTarget.x = (int)target.x;
        CurrentTarget.y = (int)target.z;

        int iterationCount = 0;
        while (IsPositionBlocked(CurrentTarget.x, CurrentTarget.y) && iterationCount < 20)
        {
            iterationCount++;

            IntVector2 originVector = new IntVector2((int)origin.x, (int)origin.z);
            CurrentTarget = GetNearestNeighbour(originVector, CurrentTarget);
        }

        if(Instance.IsPositionBlocked(CurrentTarget.x, CurrentTarget.y))
        {
            Debug.LogWarning("Searching Path to a blocked position");
            yield break;
        }

        WhichListOffset += 3;
        OpenList.Clear();           

        //Füge StartFeld zur OpenList Hinzu
        AddToOpenList((int)origin.x, (int)origin.z, 0);
        bool foundPath = false;
        NearestPosition = CurrentTarget;
        int nearestH = 9999999;     //random high value

        iterationCount = 0;
        while (OpenList.Count > 0 && !foundPath)
        {
            iterationCount++;
            if (iterationCount > 100000)
            {
                Debug.LogWarning("Iteration Count for Path is too high");
                foundPath = true;
            }
            else
            {
                while (debug.nextStepCounter <= 0)
                {
                    yield return null;
                }

                debug.nextStepCounter--;

                StepCalcPath(ref foundPath, ref nearestH, character);
            }
        }
    }

    /// <summary>
    /// Returns cells from origin to the reached cell, both included, or an empty array when origin
    /// is negative, target lies off the grid, both share a cell, or the resolved target stays
    /// blocked.
    /// </summary>
    private IntVector2[] CalcPath(Vector3 origin, Vector3 target, BaseCharacterWeight character)
    {
        if (!arePathIslandsCurrent)
        {
            CalculatePathIslands();
        }

        List<IntVector2> path = new List<IntVector2>();

        //origin und target muessen in der Liste liegen
        if (origin.x < 0 || origin.z < 0)
        {
            Debug.LogError("Searching Path from " + origin + " not supported!");
            return path.ToArray();
        }

        if (target.x < 0 || target.z < 0 || target.x >= Width || target.z >= Height)
        {
            string ownerName = (character != null && character.Owner != null) ? character.Owner.name : "unknown";
            Debug.LogError("Searching Path to " + target + " not supported (from " + ownerName + ")!");
            return path.ToArray();
        }

        origin = Helper.GetGridPosition(origin);
        target = Helper.GetGridPosition(target);

        if (origin == target) return path.ToArray();

        CurrentTarget.x = (int)target.x;
        CurrentTarget.y = (int)target.z;

        // When the target is blocked, CurrentTarget is moved up to 20 times, each time to its
        // neighbour nearest the origin, walking it toward the origin until it is free.
        int iterationCount = 0;
        while (IsPositionBlocked(CurrentTarget.x, CurrentTarget.y) && iterationCount < 20)
        {
            iterationCount++;

            IntVector2 originVector = new IntVector2((int)origin.x, (int)origin.z);
            CurrentTarget = GetNearestNeighbour(originVector, CurrentTarget);
        }

        // If that walk ends on a blocked cell, the request is dropped with a warning.
        if (Instance.IsPositionBlocked(CurrentTarget.x, CurrentTarget.y))
        {
            Debug.LogWarning("Searching Path to a blocked position");
            return path.ToArray();
        }

        // Invalidates every open and closed marker from earlier searches in one step.
        WhichListOffset += 3;
        OpenList.Clear();

        //Füge StartFeld zur OpenList Hinzu
        AddToOpenList((int)origin.x, (int)origin.z, 0);
        bool foundPath = false;
        // Until a node is closed the fallback is the target itself; nearestH starts above any
        // octile value possible on this grid, whose largest is 99*14 = 1386.
        NearestPosition = CurrentTarget;
        int nearestH = 9999999;     //random high value

        iterationCount = 0;
        // Capped at 10000 steps; reaching the cap ends the loop through foundPath.
        while (OpenList.Count > 0 && !foundPath)
        {
            iterationCount++;
            if (iterationCount > 10000)
            {
                Debug.LogWarning("Path iteration count too hight.");
                foundPath = true;
            }
            else
            {
                StepCalcPath(ref foundPath, ref nearestH, character);
            }
        }
        
        IntVector2 currentPos = CurrentTarget;
        IntVector2 endPos = new IntVector2((int)origin.x, (int)origin.z);

        //Der Pfad wird im Normalfall nun zurückverfolgt bis zum Startpunkt. Wenn der Pfad nicht gefunden werden konnte, wird vom Punkt aus zurückverfolgt, der dem Ziel am naechsten ist.
        if (!foundPath)
        {
            currentPos = NearestPosition;
        }

        // Each cell follows its parent back to the origin, with 512 entries capping the walk;
        // reversing then puts the origin first.
        path.Add(currentPos);
        while (currentPos.x != endPos.x || currentPos.y != endPos.y)
        {
            currentPos = Parents[currentPos.x, currentPos.y];

            if (path.Count > 512)
            {
                Debug.LogError("Path too long. Wtf?");
                break;
            }

            path.Add(currentPos);
        }
        path.Reverse();

        return path.ToArray();
    }

    /// <summary>
    /// One A* expansion: pops the lowest-F node, closes it, tracks the closest node by H, then
    /// opens or relaxes each neighbour.
    /// </summary>
    private void StepCalcPath(ref bool foundPath, ref int nearestH, BaseCharacterWeight character)
    {
        //der letzte Knoten wird als aktueller Knoten bestimmt. Dieser ist immer der mit niedrigsten F-Wert, da die OpenList immer so sortiert ist.
        IntVector2 currentNode = OpenList[OpenList.Count - 1];
        OpenList.RemoveAt(OpenList.Count - 1);

        WhichList[currentNode.x, currentNode.y] = WhichListOffset + (int)AStarListOffset.Closed;

        AStarNodeNeighbours[] neighbours = GetNeighbours(currentNode, character);

        //Nachsehen, ob der Punkt der am naehsten am Ziel dran ist
        if (CalcHValue(currentNode.x, currentNode.y) < nearestH)
        {
            nearestH = CalcHValue(currentNode.x, currentNode.y);
            NearestPosition = currentNode;
        }

        for (int i = 0; i < neighbours.Length; ++i)
        {
            //Wenn der Nachbar bereits auf der ClosedList ist wird er uebersprungen.
            if (WhichList[neighbours[i].pos.x, neighbours[i].pos.y] == WhichListOffset + (int)AStarListOffset.Closed)
                continue;

            //Wenn der Nachbar blockiert ist, wird er uebersprungen
            if (neighbours[i].g == 0)
                continue;

            //Wenn der Nachbar schraeg ist, wird sein g um 14 erhoeht, ansonsten um 10
            int gCost = GValues[currentNode.x, currentNode.y] + neighbours[i].g;

            //Wenn der Nachbar nicht in der OpenList ist, wird er hinzugefügt.
            if (WhichList[neighbours[i].pos.x, neighbours[i].pos.y] < WhichListOffset + (int)AStarListOffset.Open)
            {
                // The parent is set before the target test so the trace can start at
                // CurrentTarget; the target itself never enters OpenList, and the step still
                // finishes its other neighbours before the loop stops.
                Parents[neighbours[i].pos.x, neighbours[i].pos.y] = currentNode;

                //Wenn das HFeld gefunden wird, wird die Suche beendet
                if (CurrentTarget.x == neighbours[i].pos.x && CurrentTarget.y == neighbours[i].pos.y)
                {
                    foundPath = true;
                    continue;
                }

                AddToOpenList(neighbours[i].pos.x, neighbours[i].pos.y, gCost);
            }
            else if (gCost < GValues[neighbours[i].pos.x, neighbours[i].pos.y])
            {
                //Node ist bereits in der Open List und Value ist kleiner ---> updaten
                Parents[neighbours[i].pos.x, neighbours[i].pos.y] = currentNode;
                OpenList.Remove(neighbours[i].pos);
                AddToOpenList(neighbours[i].pos, gCost);
            }
            
        }
    }

    /// <summary>
    /// Four straight moves cost 10; a diagonal costs 14 and is offered only when both straight
    /// cells beside it are unblocked, so paths never cut a wall corner. These checks ignore the
    /// character, so Fence and FenceGate cells also stop diagonals.
    /// </summary>
    private AStarNodeNeighbours[] GetNeighbours(IntVector2 center, BaseCharacterWeight character)
    {
        List<AStarNodeNeighbours> neighbours = new List<AStarNodeNeighbours>();

        AddNeighbourToList(ref neighbours, center.x - 1, center.y, 10, character);

        AddNeighbourToList(ref neighbours, center.x, center.y - 1, 10, character);
        AddNeighbourToList(ref neighbours, center.x, center.y + 1, 10, character);

        AddNeighbourToList(ref neighbours, center.x + 1, center.y, 10, character);

        if (!IsPositionBlocked(center.x, center.y + 1) && !IsPositionBlocked(center.x + 1, center.y))
            AddNeighbourToList(ref neighbours, center.x + 1, center.y + 1, 14, character);
        if (!IsPositionBlocked(center.x, center.y - 1) && !IsPositionBlocked(center.x - 1, center.y))
            AddNeighbourToList(ref neighbours, center.x - 1, center.y - 1, 14, character);
        if (!IsPositionBlocked(center.x, center.y - 1) && !IsPositionBlocked(center.x + 1, center.y))
            AddNeighbourToList(ref neighbours, center.x + 1, center.y - 1, 14, character);
        if (!IsPositionBlocked(center.x, center.y + 1) && !IsPositionBlocked(center.x - 1, center.y))
            AddNeighbourToList(ref neighbours, center.x - 1, center.y + 1, 14, character);

        return neighbours.ToArray();
    }

    /// <summary>
    /// Cells on the outer ring (x or y of 0 or 99) are never candidates. With a character the cost
    /// is scaled by its weight, e.g. a diagonal into a reserved cell costs 14*2 = 28; without one,
    /// blocked cells get 0.
    /// </summary>
    private void AddNeighbourToList(ref List<AStarNodeNeighbours> list, int x, int y, int g, BaseCharacterWeight character)
    {
        if (x < 1 || x > (Width - 2))
            return;

        if (y < 1 || y > (Height - 2))
            return;

        if (character != null)
        {
            g *= character.GetPathWeight(x, y);
        }
        else if (IsPositionBlocked(x, y))
        {
            g = 0;
        }

        list.Add(new AStarNodeNeighbours(x, y, g));
    }

    /// <summary>
    /// Keeps OpenList descending by F: insertion stops at the first entry with smaller F, so a new
    /// node lands after existing equal-F nodes and is taken before them, e.g. F values [50,40,30]
    /// plus 40 give [50,40,40 new,30].
    /// </summary>
    private void AddToOpenList(int x, int y, int g)
    {
        WhichList[x, y] = WhichListOffset + (int)AStarListOffset.Open;
        int h = CalcHValue(x, y);
        int f = g + h;

        GValues[x, y] = g;
        HValues[x, y] = h;

        int index = 0;
        for (int i = 0; i < OpenList.Count; ++i)
        {
            if (f > GetFValue(OpenList[i].x, OpenList[i].y))
            {
                break;
            }

            ++index;
        }

        OpenList.Insert(index, new IntVector2(x, y));
    }

    private void AddToOpenList(IntVector2 position, int g)
    {
        AddToOpenList(position.x, position.y, g);
    }

    /// <summary>
    /// Octile estimate to CurrentTarget: 14 per diagonal plus 10 per remaining straight step, e.g.
    /// dx 3 and dy 5 give 3*14 + 2*10 = 62, in line with the 10/14 step costs.
    /// </summary>
    private int CalcHValue(int x, int y)
    {
        int a = Mathf.Abs(x - CurrentTarget.x);
        int b = Mathf.Abs(y - CurrentTarget.y);

        if (a > b)
        {
            int tmp = a;
            a = b;
            b = tmp;
        }

        return (a * 14) + ((b - a) * 10);
    }

    private int GetFValue(int x, int y)
    {
        return HValues[x, y] + GValues[x, y];
    }

    //Getter
    public int[,] GetHValues()
    {
        return HValues;
    }

    public int[,] GetGValues()
    {
        return GValues;
    }

    public int[,] GetWhichList()
    {
        return WhichList;
    }

    public int GetWhichListOffset()
    {
        return WhichListOffset;
    }

    public IntVector2[,] GetParents()
    {
        return Parents;
    }

    /// <summary>
    /// Returns NearestPosition, the closed cell with the lowest H in the last search.
    /// </summary>
    public IntVector2 GetNearestPosition()
    {
        return NearestPosition;
    }

    public int[,] GetPathIslands()
    {
        return PathIslands;
    }

    public bool ArePathIslandsCurrent()
    {
        return arePathIslandsCurrent;
    }
}
