/*
 * Marks a rectangle of grid cells around the object in the AStar singleton as blocked, reserved or
 * not diggable, and clears them again. Start checks the offsets and adds the marks, unless
 * AddBlocking or RemoveBlocking was already called. Adding and removing both floor the world
 * position plus the offsets to whole cells and visit every cell in the range, both ends included.
 * In the editor, OnDrawGizmos draws the area as a see-through box whose colour shows the type.
 */
using System;
using UnityEngine;

public class BlockingAreaObject : MonoBehaviour {
    /// <summary>
    /// These are x/z offsets from the object's position, with Vector2.y used along z, and From
    /// should not be above To on either axis.
    /// </summary>
    public Vector2 FromOffset;
    public Vector2 ToOffset;
    public BlockingType Type;

    enum Mode {
        None,
        Block,
        Remove,
    }
    /// <summary>
    /// Starts at None and holds the last request, so Start and the delayed pass can tell whether
    /// blocking still applies.
    /// </summary>
    Mode BlockMode;

    void Start() {
        // A reversed range is only logged here and is not corrected.
        if (FromOffset.x > ToOffset.x || FromOffset.y > ToOffset.y) {
            Debug.LogError("Blocking Area for " + name + " wrongly defined!");
        }

        if (BlockMode == Mode.None ) {
            AddBlocking();
        }
    }

    public void AddBlocking() {
        BlockMode = Mode.Block;
        DoAddBlocking();
        // The cells are marked again half a second later. DoAddBlocking returns early if
        // RemoveBlocking has changed the mode by then.
        Invoke("DoAddBlocking", 0.5f );
    }

    void DoAddBlocking() {
        if (BlockMode != Mode.Block) {
            return;
        }
        // For example, position x 10.3 with FromOffset.x -1 and ToOffset.x 1 gives floor(9.3) = 9
        // and floor(11.3) = 11, so cells 9, 10 and 11 are visited.
        int from_x = Mathf.FloorToInt(transform.position.x + FromOffset.x);
        int to_x = Mathf.FloorToInt(transform.position.x + ToOffset.x);
        int from_z = Mathf.FloorToInt(transform.position.z + FromOffset.y);
        int to_z = Mathf.FloorToInt(transform.position.z + ToOffset.y);

        for (int x = from_x; x <= to_x; x++) {
            for (int z = from_z; z <= to_z; z++) {
                Vector3 pos = new Vector3(x, 0, z);

                // Each cell goes through Helper.GetGridPosition, and its x and z are cut to ints
                // for AStar.
                Vector3 gridPos = Helper.GetGridPosition(pos);

                switch (Type) {
                    case BlockingType.Blocking:
                        AStar.Instance.AddToBlockingList((int)gridPos.x, (int)gridPos.z);
                        break;
                    case BlockingType.Reserved:
                        AStar.Instance.AddToReservedList((int)gridPos.x, (int)gridPos.z);
                        break;
                    case BlockingType.NoDigging:
                        AStar.Instance.AddToNoDiggingList((int)gridPos.x, (int)gridPos.z);
                        break;
                }
            }
        }

    }

    public void RemoveBlocking() {
        // The mode is set before clearing, so that a pending delayed add does not mark the cells
        // again.
        BlockMode = Mode.Remove;

        int from_x = Mathf.FloorToInt(transform.position.x + FromOffset.x);
        int to_x = Mathf.FloorToInt(transform.position.x + ToOffset.x);
        int from_z = Mathf.FloorToInt(transform.position.z + FromOffset.y);
        int to_z = Mathf.FloorToInt(transform.position.z + ToOffset.y);

        for (int x = from_x; x <= to_x; x++) {
            for (int z = from_z; z <= to_z; z++) {
                Vector3 pos = new Vector3(x, 0, z);

                Vector3 gridPos = Helper.GetGridPosition(pos);

                switch (Type) {
                    case BlockingType.Blocking:
                        AStar.Instance.RemoveFromBlockingList((int)gridPos.x, (int)gridPos.z);
                        break;
                    case BlockingType.Reserved:
                        AStar.Instance.RemoveFromReservedList((int)gridPos.x, (int)gridPos.z);
                        break;
                    case BlockingType.NoDigging:
                        AStar.Instance.RemoveFromNoDiggingList((int)gridPos.x, (int)gridPos.z);
                        break;
                }
            }
        }

    }

    void OnDrawGizmos() {
        // The box is drawn only outside play mode and only while the component is enabled.
        if (Application.isPlaying) {
            return;
        }

        if (enabled == false) {
            return;
        }

        float from_x = Mathf.FloorToInt(transform.position.x + FromOffset.x);
        float to_x = Mathf.FloorToInt(transform.position.x + ToOffset.x);
        float from_z = Mathf.FloorToInt(transform.position.z + FromOffset.y);
        float to_z = Mathf.FloorToInt(transform.position.z + ToOffset.y);

        switch (Type) {
            case BlockingType.Blocking:
                Gizmos.color = new Color(1, 0, 0, 0.4f);
                break;
            case BlockingType.Reserved:
                Gizmos.color = new Color(0, 1, 0, 0.4f);
                break;
            case BlockingType.NoDigging:
                Gizmos.color = new Color(0, 0, 1, 0.4f);
                break;
        }

        // The centre is the midpoint of the floored end cells at height 0.5, and the size comes
        // from the raw offsets plus one. For offsets -1 and 1 with floored ends 9 and 11, this
        // gives centre x 10 and width 3.
        Vector3 pos = new Vector3((from_x + to_x) / 2f, 0.5f, (from_z + to_z) / 2f);
        Vector3 scale = Vector3.one;
        scale.x = Mathf.Abs(FromOffset.x - ToOffset.x) + 1;
        scale.z = Mathf.Abs(FromOffset.y - ToOffset.y) + 1;

        Gizmos.DrawCube(pos, scale);
    }

    /// <summary>
    /// Chooses which AStar list the cells go into and the gizmo colour: red, green or blue.
    /// </summary>
    public enum BlockingType {
        Blocking,
        Reserved,
        NoDigging
    }
}
