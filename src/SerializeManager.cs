/*
 * Maps integer ids to serializable objects and hands out increasing ids for new ones. Agents
 * register under their own GetId value, while static agents register under the negation of their
 * positive StaticId, which keeps them apart from the ids GetNewId counts up from 0. Unregistering
 * is deferred: ids are queued and removed only at the next Register of an agent or at
 * OnPreSerialize. OnPreSerialize also drops entries whose object now compares equal to null, then
 * notifies listeners and every remaining object before a save. Listeners are told about
 * deserialization through separate calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializeManager : MonoBehaviour
{
	[SerializeField]
	int LastId = -1;
	public Dictionary<int, SerializableBase> SerializableObjects = new Dictionary<int, SerializableBase>();
	List<SerializeListener> SerializeListeners = new List<SerializeListener>();
	List<int> UnregisterIds = new List<int>();

	public int GetNewId()
	{
		// Pre-increment, so the returned id is the new LastId; from -1 the first call yields 0,
		// the next 1.
		LastId++;
		return LastId;
	}

	public int GetLastId()
	{
		return LastId;
	}

	/// <summary>
	/// Restores the counter; a value below ids already in the table makes GetNewId return ids that
	/// Register will report as conflicting.
	/// </summary>
	public void SetLastId(int lastId)
	{
		LastId = lastId;
	}

	public void Register(SerializableAgent serializableAgent)
	{
		// Flushes queued unregistrations first, so an id released earlier can be registered again
		// without a conflict.
		RemoveUnregisteredIds();

		if(serializableAgent.GetId() > LastId)
		{
			Debug.LogError("Id of serializableObject '" + serializableAgent.name + "' is greater than the last Id created by the manager. Wtf?");
		}

		if(SerializableObjects.ContainsKey(serializableAgent.GetId()))
		{
			// A slot whose object was destroyed compares equal to null and is reused by the new
			// agent.
			if(SerializableObjects[serializableAgent.GetId()] == null)
			{
				SerializableObjects [serializableAgent.GetId ()] = serializableAgent;
			}
			else
			{
				// The existing entry is kept and the new agent stays unregistered.
				Debug.LogError("Conflicting Id for '" + serializableAgent.name + "': " + serializableAgent.GetId() + " already exists: " + SerializableObjects[serializableAgent.GetId()]);
			}
		}
		else
		{
			SerializableObjects.Add(serializableAgent.GetId(), serializableAgent);
		}
	}

	public void Register(SerializableStaticAgent staticAgent)
	{
		// The key is the negated StaticId, so only positive values land in the negative range,
		// apart from ids counted up from 0.
		if(staticAgent.StaticId <= 0)
		{
			Debug.LogError("Static Id must be positive for '" + staticAgent.name + "' (it is " + staticAgent.StaticId + ")");
			return;
		}

		if(SerializableObjects.ContainsKey(-staticAgent.StaticId))
		{
			// The first static agent with this StaticId keeps the slot; the later one is not
			// added.
			Debug.LogError("Duplicate priority " + staticAgent.StaticId + " for static agent '" + staticAgent.name + "' ('" + SerializableObjects[-staticAgent.StaticId].name + "' has it)");
			return;
		}

		SerializableObjects.Add (-staticAgent.StaticId, staticAgent);
	}

	/// <summary>
	/// Applies the removals queued by Unregister, then empties the queue so each id is removed
	/// once.
	/// </summary>
	void RemoveUnregisteredIds()
	{
		foreach(int id in UnregisterIds)
		{
			SerializableObjects.Remove(id);
		}
		UnregisterIds.Clear();
	}

	public void Unregister(int id)
	{
		if(id == 1 || id == -1) Debug.Log("unregistering " + id); // KEEP FOR DEBUGGING
		// The entry stays in the table, and IsIdRegistered stays true, until RemoveUnregisteredIds
		// runs.
		UnregisterIds.Add(id);
	}

	public bool IsIdRegistered(int id)
	{
		return SerializableObjects.ContainsKey(id);
	}

	public SerializableBase GetRegisteredObject(int id)
	{
		// -1 is the id writers emit for a null reference, so it resolves to no object without a
		// lookup.
		if(id == -1)
		{
			return null;
		}

		if(! SerializableObjects.ContainsKey(id)) return null;

		return SerializableObjects[id];
	}

	public void RegisterListener(SerializeListener listener)
	{
		// The same listener added twice is notified only once.
		if(! SerializeListeners.Contains(listener))
		{
			SerializeListeners.Add(listener);
		}
	}

	public void CallOnSerializeListeners()
	{
		foreach(SerializeListener listener in SerializeListeners)
		{
			listener.OnSerialize();
		}
	}

	public void CallOnDeserializeListeners()
	{
		foreach(SerializeListener listener in SerializeListeners)
		{
			listener.OnDeserialize();
		}
	}

	public void CallOnPreDeserialize()
	{
		// Reaches static agents too, since they share the table under negative keys.
		foreach(KeyValuePair<int, SerializableBase> agent in SerializableObjects)
		{
			agent.Value.OnPreDeserialize();
		}
	}

	void RemoveDeletedAgents()
	{
		// Keys are gathered first because removing from a Dictionary while enumerating it throws
		// InvalidOperationException.
		List<int> delete = new List<int>();
		foreach(KeyValuePair<int, SerializableBase> agent in SerializableObjects)
		{
			if(agent.Value == null)
			{
				delete.Add(agent.Key);
			}
		}
		foreach(int id in delete)
		{
			SerializableObjects.Remove(id);
		}
	}

	void PrintSerializedIds()
	{
		string s = string.Empty;
		foreach(KeyValuePair<int, SerializableBase> agent in SerializableObjects)
		{
			// Each id is prefixed with a comma, so the logged string begins with ", ".
			s += ", " + agent.Value.GetId();
		}
		Debug.Log(s);
	}

	public void OnPreSerialize()
	{
		// Both purges run before any callback, so neither listeners nor objects are reached
		// through queued or destroyed entries.
		RemoveUnregisteredIds();
		RemoveDeletedAgents();
		CallOnSerializeListeners();

		foreach(KeyValuePair<int, SerializableBase> agent in SerializableObjects)
		{
			agent.Value.OnPreSerialize();
		}
	}
}
