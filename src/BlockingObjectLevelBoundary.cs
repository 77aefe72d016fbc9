/*
 * A BlockingObject whose editor box is drawn at the object's own cell, without Offset.
 */
using UnityEngine;

public class BlockingObjectLevelBoundary : BlockingObject {

    void OnDrawGizmos() {
        if (Application.isPlaying) {
            return;
        }
        Gizmos.color = new Color(1, 0, 0, 0.4f);
        Gizmos.DrawCube(Helper.GetGridPosition(transform.position) + new Vector3(0, 0.5f, 0), Vector3.one);
    }
}
