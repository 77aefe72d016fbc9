/*
 * Static XML helpers with the same element layout, -1 for missing references and the same
 * not-found defaults as the serializer reader and writer classes, but taking the XmlWriter or
 * XmlReader as an argument. On top of those, ReadToFollowing searches forward without passing the
 * closing Serializable element, and ReadToEndElement advances to a named end tag and logs what it
 * skipped.
 */
using UnityEngine;
using System;
using System.Xml;

public static class XmlHelper
{
	public static void Write(XmlWriter writer, string name, Vector3 vector)
	{
		writer.WriteStartElement(name);
		writer.WriteStartElement("X");
		writer.WriteValue(vector.x);
		writer.WriteEndElement();
		writer.WriteStartElement("Y");
		writer.WriteValue(vector.y);
		writer.WriteEndElement();
		writer.WriteStartElement("Z");
		writer.WriteValue(vector.z);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public static Vector3 ReadVector(XmlReader reader)
	{
		Vector3 vector = Vector3.zero;

		// Components are read in order; a missing one keeps those already read and leaves the rest
		// 0.
		if(! reader.ReadToFollowing("X")) return vector;
		reader.Read();
		// XmlConvert parses XML's culture-independent number format, matching what WriteValue
		// wrote.
		vector.x = XmlConvert.ToSingle(reader.Value);

		if(! reader.ReadToFollowing("Y")) return vector;
		reader.Read();
		vector.y = XmlConvert.ToSingle(reader.Value);

		if(! reader.ReadToFollowing("Z")) return vector;
		reader.Read();
		vector.z = XmlConvert.ToSingle(reader.Value);

		return vector;
	}

	public static void Write(XmlWriter writer, string name, Quaternion quaternion)
	{
		writer.WriteStartElement(name);
		writer.WriteStartElement("X");
		writer.WriteValue(quaternion.x);
		writer.WriteEndElement();
		writer.WriteStartElement("Y");
		writer.WriteValue(quaternion.y);
		writer.WriteEndElement();
		writer.WriteStartElement("Z");
		writer.WriteValue(quaternion.z);
		writer.WriteEndElement();
		writer.WriteStartElement("W");
		writer.WriteValue(quaternion.w);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public static Quaternion ReadQuaternion(XmlReader reader)
	{
		// Any missing component discards the ones read and returns identity.
		if(! reader.ReadToFollowing("X")) return Quaternion.identity;
		reader.Read();
		float x = XmlConvert.ToSingle(reader.Value);

		if(! reader.ReadToFollowing("Y")) return Quaternion.identity;
		reader.Read();
		float y = XmlConvert.ToSingle(reader.Value);

		if(! reader.ReadToFollowing("Z")) return Quaternion.identity;
		reader.Read();
		float z = XmlConvert.ToSingle(reader.Value);

		if(! reader.ReadToFollowing("W")) return Quaternion.identity;
		reader.Read();
		float w = XmlConvert.ToSingle(reader.Value);

		return new Quaternion(x, y, z, w);
	}

	public static void Write(XmlWriter writer, string name, string value)
	{
		writer.WriteStartElement(name);
		writer.WriteValue(value);
		writer.WriteEndElement();
	}

	public static void Write(XmlWriter writer, string name, int value)
	{
		Write(writer, name, value.ToString());
	}

	public static void Write(XmlWriter writer, string name, bool value)
	{
		Write(writer, name, value.ToString());
	}

	public static void Write(XmlWriter writer, string name, float value)
	{
		// ToString uses the current culture, matching ReadFloat's Convert.ToSingle.
		Write(writer, name, value.ToString());
	}

	public static void Write(XmlWriter writer, string name, GameObject value)
	{
		if(value == null)
		{
			Write(writer, name, -1);
			return;
		}

		// Without a SerializableBase there is no id to store, so -1 is written after the warning.
		if(value.GetComponent<SerializableBase>() == null)
		{
			Debug.LogWarning("Could not serialize " + value.name + " because it has no SerializableBase");
			Write(writer, name, -1);
			return;
		}

		Write(writer, name, value.GetComponent<SerializableBase>());
	}

	public static void Write(XmlWriter writer, string name, SerializableBase value)
	{
		if(value == null)
		{
			Write(writer, name, -1);
			return;
		}

		Write(writer, name, value.GetId());
	}

	public static void Write(XmlWriter writer, string name, Serializable value)
	{
		if(value == null)
		{
			Write(writer, name, -1);
			return;
		}

		Write(writer, name, value.GetComponent<SerializableBase>());
	}

	public static void Write(XmlWriter writer, string name, ItemType type)
	{
		Write(writer, name, (int)type);
	}

	public static void Write(XmlWriter writer, string name)
	{
		// Writes an empty element with no value.
		writer.WriteStartElement(name);
		writer.WriteEndElement();
	}

	public static string ReadString(XmlReader reader, string name)
	{
		if(! reader.ReadToFollowing(name)) return string.Empty;
		reader.Read();
		return reader.Value;
	}

	public static int ReadInt(XmlReader reader, string name)
	{
		// -1 is returned both when the element is missing and when it holds -1.
		if(! reader.ReadToFollowing(name)) return -1;
		reader.Read();
		return Convert.ToInt32(reader.Value);
	}

	public static bool ReadBool(XmlReader reader, string name)
	{
		if(! reader.ReadToFollowing(name)) return false;
		reader.Read();
		return Convert.ToBoolean(reader.Value);
	}

	public static float ReadFloat(XmlReader reader, string name)
	{
		if(! reader.ReadToFollowing(name)) return 0.0f;
		reader.Read();
		return Convert.ToSingle(reader.Value);
	}

	public static int ReadSerializable(XmlReader reader, string name)
	{
		if(! reader.ReadToFollowing(name)) return -1;

		// An empty element has no text node, so it is stepped past and read as -1.
		if(reader.IsEmptyElement)
		{
			reader.Read();
			return -1;
		}

		reader.Read();
		return Convert.ToInt32(reader.Value);
	}

	public static ItemType ReadItem(XmlReader reader, string name)
	{
		if(! reader.ReadToFollowing(name)) return ItemType.None;
		reader.Read();
		return (ItemType)Convert.ToInt32(reader.Value);
	}

	/// <summary>
	/// Unlike XmlReader.ReadToFollowing, stops with false at a closing Serializable element, so a
	/// missing field doesn't make the search run into the data of the next object.
	/// </summary>
	public static bool ReadToFollowing(XmlReader reader, string name)
	{
		// Already on the wanted start tag counts as found without moving, so repeated calls with
		// one name don't advance.
		if(reader.Name == name && reader.NodeType == XmlNodeType.Element) return true;
		// Sitting on the closing Serializable returns false without reading, so that boundary is
		// never passed.
		if(reader.Name == "Serializable" && reader.NodeType == XmlNodeType.EndElement) return false;

		string e = string.Empty;
		int i = 0;

		while(reader.Read())
		{
			i++;

			// Builds a trail of the tags passed, reported only if the search hits the closing
			// Serializable.
			if(reader.NodeType == XmlNodeType.Element) e += "<" + reader.Name + ">, ";
			if(reader.NodeType == XmlNodeType.EndElement) e += "</" + reader.Name + ">, ";

			if(reader.Name == name && reader.NodeType == XmlNodeType.Element) return true;
			if(reader.Name == "Serializable" && reader.NodeType == XmlNodeType.EndElement)
			{
				Debug.LogWarning("ReadToFollowing: " + name + " - </Serializable> found. (" + e + ") Read " + i + " times (Line: " + ((IXmlLineInfo)reader).LineNumber + ")");
				return false;
			}
		}

		// Reached when the document ends with neither the element nor a closing Serializable
		// found.
		return false;
	}

	/// <summary>
	/// Advances the reader to the end tag of name; id appears only in log messages. An empty
	/// element or end tag with that name returns at once without moving.
	/// </summary>
	public static void ReadToEndElement(XmlReader reader, string name, int id)
	{
		if(reader.Name == name)
		{
			if(reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement)
			{
				// null element, skip
				return;
			}

			if(reader.NodeType == XmlNodeType.EndElement)
			{
				return;
			}
		}

		int i = 0;
		string str =  string.Empty;
		bool foundAny = false;

		// do-while so the current node is examined before the first Read.
		do
		{
			i++;
			// Set by any element node visited, including the starting node, so reaching the end
			// tag past only text or whitespace logs nothing.
			if(reader.NodeType == XmlNodeType.Element) foundAny = true;
			// The trail leaves out unnamed nodes such as text and nodes named name itself.
			if(reader.Name != string.Empty && reader.Name != name)
			{
				if(str != string.Empty) str += ", ";
				str += "<";
				if(reader.NodeType == XmlNodeType.EndElement) str += "/";
				str += reader.Name;
				if(reader.IsEmptyElement) str += " /";
				str += ">";
			}
			if(reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
			{
				if(foundAny)
				{
					Debug.LogWarning("Reading to </" + name + "> of id " + id + ", skipped elements: " + i + " (" + str + ") (Line: " + ((IXmlLineInfo)reader).LineNumber + ")");
				}
				return;
			}
		} while(reader.Read());

		// Reached at the end of the document without finding the end tag; the reader is left at
		// the end.
		Debug.LogError("Unable to read to </" + name + ">, skipped elements: " + i + " (" + str + ") (Line: " + ((IXmlLineInfo)reader).LineNumber + ")");
	}
}
