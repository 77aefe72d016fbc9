/*
 * Declares the writing side of the save format: OnSerializationStart and OnSerializationEnd
 * bracket a save, and WriteStartElement and WriteEndElement open and close nested elements in
 * matched pairs. Each Write overload emits one named value, including overloads for object
 * references and item types.
 */
using UnityEngine;

public abstract class SerializerBaseWriter
{
	public abstract void OnSerializationStart();
	public abstract void OnSerializationEnd();
	public abstract void WriteStartElement(string name, params string[] attributes);
	public abstract void WriteEndElement();
	public abstract void Write(string name);
	public abstract void Write(string name, Vector3 value);
	public abstract void Write(string name, Quaternion value);
	public abstract void Write(string name, string value);
	public abstract void Write(string name, int value);
	public abstract void Write(string name, bool value);
	public abstract void Write(string name, float value);
	public abstract void Write(string name, GameObject value);
	public abstract void Write(string name, SerializableBase value);
	public abstract void Write(string name, Serializable value);
	public abstract void Write(string name, ItemType value);
}
