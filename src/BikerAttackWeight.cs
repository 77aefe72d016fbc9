/*
 * Cost rule for biker attacks: rows with y of 54 and up, walls and fence gates are impassable,
 * fences cost 1 like open ground, and reserved cells cost 2.
 */
using UnityEngine;

public class BikerAttackWeight : BaseCharacterWeight
{
    public override int GetPathWeight(int x, int y)
    {
        if(y >= 54)
        {
            return 0;
        }

        if (AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.Blocked)
        {
            return 0;
        }
        else if (AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.FenceGate)
        {
            return 0;
        }
        else if(AStar.Instance.IsPositionReserved(x, y))
        {
            return 2;
        }
        else if(AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.Fence)
        {
            return 1;
        }

        return 1;
    }
}
