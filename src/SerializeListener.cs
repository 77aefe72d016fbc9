/*
 * Registers itself with the serialize manager on Start; subclasses override the empty
 * serialization hooks.
 */
using UnityEngine;
public abstract class SerializeListener : MonoBehaviour
{
    protected void Start()
    {
        StandardControl.GetSerializeManager().RegisterListener(this);
    }

    public virtual void OnSerialize()
    { }

    public virtual void OnDeserialize()
    { }
}
