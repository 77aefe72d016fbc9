/*
 * Pairs a world position with a float distance as a plain mutable holder.
 */
using UnityEngine;

public class PositionDistance
{
	public Vector3 position;
	public float distance;
}
