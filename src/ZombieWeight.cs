/*
 * Cost rule for zombies: walls and gates are impassable and reserved cells cost 2, while fences
 * cost 500, so a straight step through one costs 5000 and is taken only when every detour costs
 * more.
 */
using UnityEngine;

public class ZombieWeight : BaseCharacterWeight
{
    public override int GetPathWeight(int x, int y)
    {
        if (AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.Blocked)
        {
            return 0;
        }
        else if (AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.Fence)
        {
            return 500;
        }
        else if (AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.FenceGate)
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
