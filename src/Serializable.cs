/*
 * Base for components that write and read their own state through a writer and reader hook.
 * Callers reset a pass with PreSerialize or PreDeserialize, then call Serialize or Deserialize,
 * which set flags marking the pass done. While enabled, a delayed check logs an error if neither
 * this object nor its parent has a SerializableBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public abstract class Serializable : MonoBehaviour
{
	CoroutineBase
		CheckAgent;
	
	protected bool
		WasDeserialized;
	protected	bool
		WasSerialized;
	
	public abstract string
		GetSerializationName ();
	public abstract int
		GetSerializationVersion ();
	protected abstract void
		OnSerialize (SerializerBaseWriter writer);
	protected abstract void
		OnDeserialize (SerializerBaseReader reader, int id, int version);

	void OnEnable ()
	{
		if (this.CheckAgent == null)
			this.CheckAgent = CM.Start (this.CheckAgentRoutine ());
	}

	void OnDisable ()
	{
		if (this.CheckAgent != null && this.CheckAgent.isRunning ())
			this.CheckAgent.Destroy ();
		this.CheckAgent = null;
	}

	IEnumerable CheckAgentRoutine ()
	{
		// Waits one frame before checking, so the check runs after enabling rather than during it.
		yield return null;
		
		if (this.GetComponent<SerializableBase>() == null)
		if (this.transform.parent == null || this.transform.parent.GetComponent<SerializableBase>() == null)
		if (this.enabled)
			Debug.LogError (this.name + " needs SerializableBase!");
		
		// Clears the handle so a later OnEnable can start a fresh check.
		this.CheckAgent = null;
	}
	
	public void
		Serialize (SerializerBaseWriter writer)
	{
		this.OnSerialize (writer);
		this.WasSerialized = true;
	}
	
	public void
		Deserialize (SerializerBaseReader reader, int id, int version)
	{
		// Repeat calls do nothing until PreDeserialize clears the flag, so the hook runs once per
		// pass.
		if (this.WasDeserialized)
			return;
		
		this.OnDeserialize (reader, id, version);
		this.WasDeserialized = true;
	}
	
	public void
		PreSerialize ()
	{
		this.WasSerialized = false;
		
		this.OnPreSerialize ();
	}
	
	public void
		PreDeserialize ()
	{
		this.WasDeserialized = false;
		
		this.OnPreDeserialize ();
	}
	
	public virtual bool
		IsMainSerializable ()
	{
		return false;
	}
	
	protected virtual void
		OnPreSerialize ()
	{
	}

	protected virtual void
		OnPreDeserialize ()
	{
	}

	public virtual void
		OnDeserializationComplete ()
	{
	}
	
	public int
		GetId ()
	{
		// Needs a SerializableBase on this same object; one only on the parent passes the enable
		// check but not this lookup.
		return this.GetComponent<SerializableBase>().GetId ();
	}
}
