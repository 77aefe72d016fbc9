/*
 * Registers a scene object with the serialize manager on Start under a fixed id.
 */
using UnityEngine;

public class SerializableStaticAgent : SerializableBase
{
    public int StaticId;

    public void Start()
    {
        Register();
    }

    private void Register()
    {
        StandardControl.GetSerializeManager().Register(this);
        IsRegistered = true;
    }

    public override int GetId()
    {
        // A StaticId of 5 yields the id -5.
        return -StaticId;
    }
}
