/*
 * Cost rule for animals: every non-Free cell, fence gates included, is impassable (0), reserved
 * cells cost 2 and all others 1.
 */
using UnityEngine;

public class AnimalWeight : BaseCharacterWeight
{
    public override int GetPathWeight(int x, int y)
    {
        if (AStar.Instance.IsPositionBlocked(x, y))
        {
            return 0;
        }
        else if (AStar.Instance.IsPositionReserved(x, y))
        {
            return 2;
        }

        return 1;
    }
}
