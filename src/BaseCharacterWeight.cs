/*
 * Default step-cost rule: 0 marks a cell impassable and larger values multiply the 10/14 step
 * cost; Owner only names the requester in error logs.
 */
using UnityEngine;

public class BaseCharacterWeight
{
    public GameObject Owner;

    public virtual int GetPathWeight(int x, int y)
    {
        // Gates are tested first because IsPositionBlocked also counts them as blocked.
        if (AStar.Instance.GetBlockingType(x, y) == AStar.BlockingType.FenceGate)
        {
            return 1;
        }
        else if (AStar.Instance.IsPositionBlocked(x, y))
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
