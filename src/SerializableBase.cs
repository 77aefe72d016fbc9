using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class SerializableBase : MonoBehaviour
{
    protected bool wasSerialized = false;
    protected bool wasDeserialized = false;

    //does the script actually need to be serialized?
    protected bool IsRegistered = false;

    private void OnDisable()
    {
        if (GameState.IsShuttingDown || GameState.IsLoadingLevel || GameState.IsDeserializing || !IsRegistered)
        {
            return;
        }

        StandardControl.GetSerializeManager().Unregister(this.GetId());
    }

    //http://forum.unity3d.com/threads/114109-Getting-a-full-list-of-all-scripts-on-a-gameobject
    private Serializable[] GetAllSerializables()
    {
        List<Serializable> result = new List<Serializable>();

        result.AddRange(GetComponents<Serializable>());

        return result.ToArray();
    }

    protected int GetSerializationVersion()
    {
        return 1;
    }

    public string GetMainSerializableName()
    {
        Serializable mainSerializable = FindMainSerializable(GetComponentsInChildren<Serializable>());

        if (mainSerializable != null)
        {
            return mainSerializable.GetSerializationName();
        }
        else
        {
            return "NoMainSerializable";
        }
    }

    private Serializable FindMainSerializable(Serializable[] serializables)
    {
        foreach (Serializable serializable in serializables)
        {
            if (serializable.IsMainSerializable())
            {
                return serializable;
            }
        }

        return null;
    }

    /// <summary>
    /// Attention, this method cannot be static because it's overriden by the agent to return the real id
    /// </summary>
    public virtual int GetId()
    {
        return -1337;
    }

    /// <summary>
    /// Serializes all Serializable components of the serializable object
    /// </summary>
    public void OnSerialize(SerializerBaseWriter writer)
    {
        Serializable[] serializables = GetComponentsInChildren<Serializable>();

        if (serializables.Length == 0)
        {
            return;
        }

        Serializable mainSerializable = FindMainSerializable(serializables);

        if (mainSerializable == null)
        {
            Debug.LogError("No main serializable for '" + gameObject.name + "' is found!");
            wasSerialized = true;
            return;
        }

        writer.WriteStartElement("Serializable");
		writer.WriteStartElement(mainSerializable.GetSerializationName(), "Id", this.GetId().ToString(), "Version", mainSerializable.GetSerializationVersion().ToString());

        mainSerializable.Serialize(writer);

        //skip main serializables, serialize the rest
        for (int i = 0; i < serializables.Length; i++)
        {
            if (serializables[i] == mainSerializable)
			{
				continue;
			}

            // Skip serializables on children that have a SerializableBase component (for example: child farm)
            if (serializables[i].GetComponent<SerializableBase>() && serializables[i].GetComponent<SerializableBase>() != this)
            {
                continue;
            }

			writer.WriteStartElement(serializables[i].GetSerializationName(), "Id", this.GetId().ToString(), "Version", serializables[i].GetSerializationVersion().ToString());
            serializables[i].Serialize(writer);
			writer.WriteEndElement();
        }

        writer.WriteEndElement();

        writer.WriteEndElement();
        wasSerialized = true;
    }

    /// <summary>
    /// Deserializes all Serializable components of the serializable object
    /// </summary>
    public virtual void OnDeserialize(SerializerBaseReader reader, int id, int version)
    {
        Serializable[] serializables = GetComponentsInChildren<Serializable>();

        if (serializables.Length == 0)
        {
            return;
        }

        Serializable mainSerializable = FindMainSerializable(serializables);

        if (mainSerializable == null)
        {
            Debug.LogError("No main serializable for '" + gameObject.name + "' is found!");
            wasDeserialized = true;
            return;
        }

        mainSerializable.Deserialize(reader, id, version);

        foreach (Serializable serializable in serializables)
        {
            if (serializable == mainSerializable)
			{
				continue;
			}

            // Skip serializables on children that have a SerializableBase component (for example: child farm)
            if (serializable.GetComponent<SerializableBase>() && serializable.GetComponent<SerializableBase>() != this)
            {
                continue;
            }

            // Go to the next element...
            reader.ReadToFollowing(serializable.GetSerializationName());

            // Pass the version of the element to the serializable
            int subVersion = Convert.ToInt32(reader.GetAttribute("Version"));
            serializable.Deserialize(reader, id, subVersion);
        }

        wasDeserialized = true;
    }

    /// <summary>
    /// Writes the opening xml tag including id and version
    /// </summary>
    protected virtual void WriteStartElement(XmlWriter writer, string name, int version)
    {
        writer.WriteStartElement(name);
        writer.WriteAttributeString("Id", GetId().ToString());
        writer.WriteAttributeString("Version", version.ToString());
    }

    /// <summary>
    /// Returns true, if the object was serialized successfully
    /// </summary>
    public bool WasSerialized()
    {
        return wasSerialized;
    }

    public void OnPreSerialize()
    {
        wasSerialized = false;

        // Reset serialized state of all components
        Serializable[] serializables = GetComponentsInChildren<Serializable>();

        foreach (Serializable serializable in serializables)
        {
            serializable.PreSerialize();
        }
    }

    public void OnPreDeserialize()
    {
        wasDeserialized = false;

        // Reset deserialized state of all components
        Serializable[] serializables = GetComponentsInChildren<Serializable>();

        foreach (Serializable serializable in serializables)
        {
            serializable.PreDeserialize();
        }
    }

    public void OnDeserializationComplete()
    {
        // Call all deserialized callback in the serializables
        Serializable[] serializables = GetComponentsInChildren<Serializable>();

        foreach (Serializable serializable in serializables)
        {
            serializable.OnDeserializationComplete();
        }
    }
}
