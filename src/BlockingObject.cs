/*
 * Marks the single grid cell at the object's position plus Offset in AStar, by default as Blocked,
 * and can clear it again. Start adds the mark only if AddBlocking or RemoveBlocking has not
 * already run, so an earlier call from other code decides the cell's state.
 */
using UnityEngine;

public class BlockingObject : MonoBehaviour {
    public Vector2 Offset;
    bool AddRemoveCalled;

    void Start() {
        if ( !AddRemoveCalled ) {
            AddBlocking( AStar.BlockingType.Blocked );
        }
    }

    public void AddBlocking( AStar.BlockingType blockingType = AStar.BlockingType.Blocked ) {
        AddRemoveCalled = true;
        Vector3 p = GetGridPosition();
        AStar.Instance.AddToBlockingList((int)p.x, (int)p.z, blockingType);
    }

    public void RemoveBlocking() {
        AddRemoveCalled = true;
        Vector3 p = GetGridPosition();
        AStar.Instance.RemoveFromBlockingList((int)p.x, (int)p.z);
    }

    /// <summary>
    /// Offset.y is applied along z, and y is set to zero so the cell sits at ground height.
    /// </summary>
    Vector3 GetGridPosition() {
        Vector3 pos = Helper.GetGridPosition(transform.position + new Vector3(Offset.x, 0, Offset.y));
        pos.y = 0;
        return pos;
    }

    void OnDrawGizmos() {
        if (Application.isPlaying) {
            return;
        }
        Gizmos.color = new Color(1, 0, 0, 0.4f);
        Gizmos.DrawCube(GetGridPosition() + new Vector3(0, 0.5f, 0), Vector3.one);
    }
}
