/*
 * Adapts an XmlReader to SerializerBaseReader. Each named read moves forward to the next element
 * with that name, steps onto its text node and converts the text; if no element is found it
 * returns a default instead of throwing (-1 for ints and ids, empty string, false, 0, identity).
 * Only ReadToFollowing goes through XmlHelper, which stops at a closing Serializable element; the
 * typed reads use XmlReader.ReadToFollowing, which searches on to the end of the document.
 */
using UnityEngine;
using System;
using System.Xml;

public class SerializerXmlReader : SerializerBaseReader
{
	XmlReader Reader;

	public SerializerXmlReader (XmlReader reader)
	{
		Reader = reader;
	}

	/// <summary>
	/// Does nothing; the wrapped XmlReader is left open.
	/// </summary>
	public override void Close ()
	{
	}

	public XmlReader GetReader()
	{
		return Reader;
	}

	public override bool ReadToFollowing(string name)
	{
		return XmlHelper.ReadToFollowing(Reader, name);
	}

	public override string GetAttribute(string name)
	{
		return Reader.GetAttribute(name);
	}

	public override bool HasAttributes()
	{
		return Reader.HasAttributes;
	}

	/// <summary>
	/// Components are read in order; a missing one keeps those already read and leaves the rest 0,
	/// so a vector with only X=1 returns (1, 0, 0).
	/// </summary>
	public override Vector3 ReadVector()
	{
		Vector3 vector = Vector3.zero;

		if(! Reader.ReadToFollowing("X")) return vector;
		// Read moves from the start tag onto its text node, whose Value is parsed in XML's
		// culture-independent number format.
		Reader.Read();
		vector.x = XmlConvert.ToSingle(Reader.Value);

		if(! Reader.ReadToFollowing("Y")) return vector;
		Reader.Read();
		vector.y = XmlConvert.ToSingle(Reader.Value);

		if(! Reader.ReadToFollowing("Z")) return vector;
		Reader.Read();
		vector.z = XmlConvert.ToSingle(Reader.Value);

		return vector;
	}

	public override Quaternion ReadQuaternion()
	{
		// Unlike ReadVector, any missing component discards the ones read and returns identity.
		if(! Reader.ReadToFollowing("X")) return Quaternion.identity;
		Reader.Read();
		float x = XmlConvert.ToSingle(Reader.Value);

		if(! Reader.ReadToFollowing("Y")) return Quaternion.identity;
		Reader.Read();
		float y = XmlConvert.ToSingle(Reader.Value);

		if(! Reader.ReadToFollowing("Z")) return Quaternion.identity;
		Reader.Read();
		float z = XmlConvert.ToSingle(Reader.Value);

		if(! Reader.ReadToFollowing("W")) return Quaternion.identity;
		Reader.Read();
		float w = XmlConvert.ToSingle(Reader.Value);

		return new Quaternion(x, y, z, w);
	}

	public override string ReadString(string name)
	{
		if(! Reader.ReadToFollowing(name)) return string.Empty;
		Reader.Read();
		return Reader.Value;
	}

	public override int ReadInt(string name)
	{
		if(! Reader.ReadToFollowing(name)) return -1;
		Reader.Read();
		// Convert.ToInt32 throws FormatException when the text is not an integer.
		return Convert.ToInt32(Reader.Value);
	}

	public override bool ReadBool(string name)
	{
		if(! Reader.ReadToFollowing(name)) return false;
		Reader.Read();
		return Convert.ToBoolean(Reader.Value);
	}

	public override float ReadFloat(string name)
	{
		if(! Reader.ReadToFollowing(name)) return 0.0f;

		Reader.Read();
		// Convert.ToSingle parses with the current culture, unlike the XmlConvert parsing used for
		// vectors.
		return Convert.ToSingle(Reader.Value);
	}

	public override int ReadSerializable(string name)
	{
		if(! Reader.ReadToFollowing(name)) return -1;

		// An empty element has no text node, so it is stepped past and read as -1, the same as no
		// reference.
		if(Reader.IsEmptyElement)
		{
			Reader.Read();
			return -1;
		}

		Reader.Read();
		return Convert.ToInt32(Reader.Value);
	}

	public override ItemType ReadItem(string name)
	{
		if(! Reader.ReadToFollowing(name)) return ItemType.None;
		Reader.Read();
		// The stored integer is cast without checking that it names a defined ItemType.
		return (ItemType)Convert.ToInt32(Reader.Value);
	}
}
