/*
 * Gives a scene object a persistent numeric id and registers it with the serialize manager on
 * Start. Register keeps an existing id unless another object already holds it; in that case it
 * draws a fresh id. Deserialization overwrites the id through SetId before the components are
 * restored.
 */
using UnityEngine;

public class SerializableAgent : SerializableBase
{
    [SerializeField]
    private int Id = -1;

    public void Start()
    {
        Register();
    }

    private void Register()
    {
        // -1 marks an agent that has no id yet.
        if (Id == -1)
        {
            Id = StandardControl.GetSerializeManager().GetNewId();
        }

        if (StandardControl.GetSerializeManager().IsIdRegistered(Id))
        {
            // An object already registered under this id leaves without calling Register again.
            if (StandardControl.GetSerializeManager().GetRegisteredObject(Id) == this)
            {
                return;
            }

            Debug.Log(name + " wants to register id " + Id + " is already registered for " + StandardControl.GetSerializeManager().GetRegisteredObject(Id));

            Id = StandardControl.GetSerializeManager().GetNewId();
            Debug.Log("got new id " + Id);
        }

        StandardControl.GetSerializeManager().Register(this);
        IsRegistered = true;
    }

    public override int GetId()
    {
        return Id;
    }

    public void SetId(int newId)
    {
        if (Id != -1 && newId != Id)
        {
            Debug.LogWarning("Assigning a new Id '" + newId + "' to '" + name + "', which already has the id '" + Id + "'");
        }

        if (newId != Id)
        {
            Id = newId;
        }
    }

    public override void OnDeserialize(SerializerBaseReader reader, int id, int version)
    {
        // The saved id is applied before the components are read.
        SetId(id);

        base.OnDeserialize(reader, id, version);
    }
}
