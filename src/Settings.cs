/*
 * Keeps process-wide settings in three static dictionaries by type, with bools stored in the int
 * table as 1 or 0. Save writes all three tables to settings.xml under
 * Application.persistentDataPath as a Settings element holding StringValues, IntValues and
 * FloatValues sections of Key/Value pairs; Load reads the sections back in that same order and
 * adds each pair to its table. Each setter touches only its own dictionary, so one key can hold an
 * int, a string and a float at once, which HasKey and DeleteKey treat as a single key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

public class Settings
{
	/// <summary>
	/// Shared by the int and bool accessors, so SetBool and SetInt on one key overwrite each other.
	/// </summary>
	static Dictionary<string, int> IntValues = new Dictionary<string, int>();
	static Dictionary<string, string> StringValues = new Dictionary<string, string>();
	static Dictionary<string, float> FloatValues = new Dictionary<string, float>();

	public static void SetInt(string key, int value)
	{
		if(! IntValues.ContainsKey(key))
		{
			IntValues.Add(key, value);
			return;
		}

		IntValues[key] = value;
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		if(! IntValues.ContainsKey(key))
		{
			return defaultValue;
		}

		return IntValues[key];
	}

	public static void SetBool(string key, bool value)
	{
		if(! IntValues.ContainsKey(key))
		{
			IntValues.Add(key, (value ? 1 : 0));
			return;
		}

		IntValues[key] = (value ? 1 : 0);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		if(! IntValues.ContainsKey(key))
		{
			return defaultValue;
		}

		// Only exactly 1 counts as true; an int 2 stored with SetInt reads back false.
		return (IntValues[key] == 1);
	}

	public static void SetString(string key, string value)
	{
		if(! StringValues.ContainsKey(key))
		{
			StringValues.Add(key, value);
			return;
		}

		StringValues[key] = value;
	}

	public static string GetString(string key, string defaultValue = "")
	{
		if(! StringValues.ContainsKey(key))
		{
			return defaultValue;
		}

		return StringValues[key];
	}

	public static void SetFloat(string key, float value)
	{
		if(! FloatValues.ContainsKey(key))
		{
			FloatValues.Add(key, value);
			return;
		}

		FloatValues[key] = value;
	}

	public static float GetFloat(string key, float defaultValue = 0.0f)
	{
		if(! FloatValues.ContainsKey(key))
		{
			return defaultValue;
		}

		return FloatValues[key];
	}

	public static bool HasKey(string key)
	{
		// True if the key is in any table, whatever its type.
		return IntValues.ContainsKey(key) || StringValues.ContainsKey(key) || FloatValues.ContainsKey(key);
	}

	public static void DeleteKey(string key)
	{
		// Removes the key from every table it appears in.
		if(IntValues.ContainsKey(key))
		{
			IntValues.Remove(key);
		}

		if(StringValues.ContainsKey(key))
		{
			StringValues.Remove(key);
		}

		if(FloatValues.ContainsKey(key))
		{
			FloatValues.Remove(key);
		}
	}

	static string GetSettingsFile()
	{
		return Application.persistentDataPath + "/settings.xml";
	}

	public static void Save()
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.NewLineOnAttributes = false;
		settings.Indent = true;
		// CloseOutput makes writer.Close also close the file stream it opened.
		settings.CloseOutput = true;

		// XmlWriter.Create needs the folder to exist before it can create the file.
		if(! Directory.Exists(Application.persistentDataPath))
		{
			Directory.CreateDirectory(Application.persistentDataPath);
		}

		XmlWriter writer = XmlWriter.Create(GetSettingsFile(), settings);

		try
		{
			writer.WriteStartElement("Settings");
			// Written on save, but Load does not read it.
			writer.WriteAttributeString("Version", "1");

			writer.WriteStartElement("StringValues");
			foreach(KeyValuePair<string, string> iter in StringValues)
			{
				writer.WriteStartElement("Element");
				writer.WriteStartElement("Key");
				writer.WriteValue(iter.Key);
				writer.WriteEndElement();
				writer.WriteStartElement("Value");
				writer.WriteValue(iter.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("IntValues");
			foreach(KeyValuePair<string, int> iter in IntValues)
			{
				writer.WriteStartElement("Element");
				writer.WriteStartElement("Key");
				writer.WriteValue(iter.Key);
				writer.WriteEndElement();
				writer.WriteStartElement("Value");
				// WriteValue writes numbers in XML's culture-independent format, which Load parses
				// back.
				writer.WriteValue(iter.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("FloatValues");
			foreach(KeyValuePair<string, float> iter in FloatValues)
			{
				writer.WriteStartElement("Element");
				writer.WriteStartElement("Key");
				writer.WriteValue(iter.Key);
				writer.WriteEndElement();
				writer.WriteStartElement("Value");
				writer.WriteValue(iter.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}
		catch(Exception e)
		{
			// The exception is logged and the writer is still closed, so the file may be left with
			// partial XML.
			Debug.LogException(e);
		}

		writer.Close();
	}

	public static void Load()
	{
		// No file means no change: the tables keep whatever they already hold.
		if(! File.Exists(GetSettingsFile()))
		{
			return;
		}

		XmlReaderSettings settings = new XmlReaderSettings();
		settings.CloseInput = true;

		XmlReader reader = XmlReader.Create(GetSettingsFile(), settings);

		string log = string.Empty;

		// The reader is forward-only, so the sections must be read in the order Save wrote them.
		reader.ReadToFollowing("StringValues");

		// An empty section has no end tag to stop at, so the loop is skipped for it.
		if(! reader.IsEmptyElement)
		{
			while(reader.Read())
			{
				if(reader.Name == "StringValues" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)) break;

				if(reader.Name == "Element" && reader.NodeType == XmlNodeType.Element && ! reader.IsEmptyElement)
				{
					// Each Read steps from a start tag onto its text node, whose Value holds the
					// key or value.
					reader.ReadToFollowing("Key");
					reader.Read();
					string key = reader.Value;
					reader.ReadToFollowing("Value");
					reader.Read();
					string val = reader.Value;

					// Dictionary.Add throws ArgumentException if the key is already in the table,
					// so Load expects tables without the file's keys.
					StringValues.Add(key, val);

					log += "StringValues[ " + key + " ] = " + val + "\n";
				}
			}
		}

		reader.ReadToFollowing("IntValues");

		if(! reader.IsEmptyElement)
		{
			while(reader.Read())
			{
				if(reader.Name == "IntValues" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)) break;

				if(reader.Name == "Element" && reader.NodeType == XmlNodeType.Element && ! reader.IsEmptyElement)
				{
					reader.ReadToFollowing("Key");
					reader.Read();
					string key = reader.Value;
					reader.ReadToFollowing("Value");
					reader.Read();
					int val = 0;
					// int.TryParse sets val to 0 on failure, so an unreadable value is logged and
					// stored as 0.
					if(! int.TryParse(reader.Value, out val))
					{
						Debug.LogWarning("Couldn't parse '" + reader.Value + "' as int for '" + key + "'");
					}

					IntValues.Add(key, val);

					log += "IntValues[ " + key + " ] = " + val + "\n";
				}
			}
		}

		reader.ReadToFollowing("FloatValues");

		if(! reader.IsEmptyElement)
		{
			while(reader.Read())
			{
				if(reader.Name == "FloatValues" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)) break;

				if(reader.Name == "Element" && reader.NodeType == XmlNodeType.Element && ! reader.IsEmptyElement)
				{
					reader.ReadToFollowing("Key");
					reader.Read();
					string key = reader.Value;
					reader.ReadToFollowing("Value");
					reader.Read();
					float val = 0.0f;
					// Invariant culture matches the format XmlWriter.WriteValue produced for
					// floats.
					if(! float.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
					{
						Debug.LogWarning("Couldn't parse '" + reader.Value + "' as float for '" + key + "'");
					}

					FloatValues.Add(key, val);

					log += "FloatValues[ " + key + " ] = " + val + "\n";
				}
			}
		}

		// Screen size and game version are added to the single log message written for the load.
		log += "ScreenSize = " + Screen.width + "x" + Screen.height + "\n";
		log += "GameVersion = " + GameState.StringVersion + "\n";

		Debug.Log(log);

		// CloseInput makes this also close the file.
		reader.Close();
	}

}
