/*
 * Declares the reading side of the save format as abstract methods, roughly one per value kind the
 * writer base declares, so the storage format behind them can be swapped; ReadSerializable yields
 * an integer id to be resolved elsewhere rather than an object.
 */
using UnityEngine;

public abstract class SerializerBaseReader
{
	public abstract void Close();
	public abstract bool ReadToFollowing(string name);
	public abstract string GetAttribute(string name);
	public abstract bool HasAttributes();
	public abstract Vector3 ReadVector();
	public abstract Quaternion ReadQuaternion();
	public abstract string ReadString(string name);
	public abstract int ReadInt(string name);
	public abstract bool ReadBool(string name);
	public abstract float ReadFloat(string name);
	public abstract int ReadSerializable(string name);
	public abstract ItemType ReadItem(string name);
}
