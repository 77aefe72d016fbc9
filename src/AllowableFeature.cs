/*
 * Abstract component base whose subclasses give a yes-or-no answer through IsAllowed.
 */
using UnityEngine;

public abstract class AllowableFeature : MonoBehaviour {
    public abstract bool IsAllowed();
}
