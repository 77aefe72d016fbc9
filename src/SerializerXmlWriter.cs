/*
 * Writes the save format as XML through a wrapped XmlWriter. Each value becomes an element named
 * after its field; vectors and quaternions become nested X, Y, Z (and W) children, and ints, bools
 * and floats are turned into text with ToString. Object references are reduced to the id of their
 * SerializableBase, with -1 for null or for a GameObject lacking one. OnSerializationEnd closes
 * the XmlWriter, so a writer serves a single save.
 */
using UnityEngine;
using System.Xml;

public class SerializerXmlWriter : SerializerBaseWriter
{
	XmlWriter Writer;

	public SerializerXmlWriter (XmlWriter writer)
	{
		Writer = writer;
	}

	public XmlWriter GetWriter()
	{
		return Writer;
	}

	public override void OnSerializationStart ()
	{
		Writer.WriteStartDocument();
	}

	public override void OnSerializationEnd ()
	{
		// WriteEndDocument closes any elements still open before the writer itself is closed.
		Writer.WriteEndDocument();
		Writer.Close();
	}

	public override void WriteStartElement (string name, params string[] attributes)
	{
		Writer.WriteStartElement(name);

		// Attributes come as alternating name, value pairs; an odd trailing name is dropped, so
		// ("id", "5", "x") writes only id="5".
		for(int i = 0; i < attributes.Length - 1; i += 2)
		{
			Writer.WriteAttributeString(attributes[i], attributes[i + 1]);
		}
	}

	public override void WriteEndElement ()
	{
		Writer.WriteEndElement();
	}

	public override void Write (string name)
	{
		// An element with no content, read back as an empty element.
		Writer.WriteStartElement(name);
		Writer.WriteEndElement();
	}

	public override void Write (string name, Vector3 value)
	{
		Writer.WriteStartElement(name);
		Writer.WriteStartElement("X");
		Writer.WriteValue(value.x);
		Writer.WriteEndElement();
		Writer.WriteStartElement("Y");
		Writer.WriteValue(value.y);
		Writer.WriteEndElement();
		Writer.WriteStartElement("Z");
		Writer.WriteValue(value.z);
		Writer.WriteEndElement();
		Writer.WriteEndElement();
	}

	public override void Write (string name, Quaternion value)
	{
		Writer.WriteStartElement(name);
		Writer.WriteStartElement("X");
		Writer.WriteValue(value.x);
		Writer.WriteEndElement();
		Writer.WriteStartElement("Y");
		Writer.WriteValue(value.y);
		Writer.WriteEndElement();
		Writer.WriteStartElement("Z");
		Writer.WriteValue(value.z);
		Writer.WriteEndElement();
		Writer.WriteStartElement("W");
		Writer.WriteValue(value.w);
		Writer.WriteEndElement();
		Writer.WriteEndElement();
	}

	public override void Write(string name, string value)
	{
		Writer.WriteStartElement(name);
		Writer.WriteValue(value);
		Writer.WriteEndElement();
	}

	public override void Write(string name, int value)
	{
		Write(name, value.ToString());
	}

	public override void Write(string name, bool value)
	{
		Write(name, value.ToString());
	}

	public override void Write(string name, float value)
	{
		// ToString uses the current culture, the same culture ReadFloat's Convert.ToSingle parses
		// with.
		Write(name, value.ToString());
	}

	public override void Write(string name, GameObject value)
	{
		if(value == null)
		{
			Write(name, -1);
			return;
		}

		// Without a SerializableBase there is no id to store, so the reference is logged and
		// written as -1.
		if(value.GetComponent<SerializableBase>() == null)
		{
			Debug.LogWarning("Could not serialize " + value.name + " because it has no SerializableBase");
			Write(name, -1);
			return;
		}

		Write(name, value.GetComponent<SerializableBase>());
	}

	public override void Write(string name, SerializableBase value)
	{
		if(value == null)
		{
			Write(name, -1);
			return;
		}

		Write(name, value.GetId());
	}

	public override void Write(string name, Serializable value)
	{
		if(value == null)
		{
			Write(name, -1);
			return;
		}

		// The id comes from the SerializableBase on the same GameObject, and becomes -1 if there
		// is none.
		Write(name, value.GetComponent<SerializableBase>());
	}

	public override void Write(string name, ItemType value)
	{
		// Stored as the enum's integer value, which ReadItem casts back.
		Write(name, (int)value);
	}
}
