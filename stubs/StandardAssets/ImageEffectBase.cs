/*
 * Small working replacement for Standard Assets' ImageEffectBase, written from its callers: the base
 * of SepiaToneEffect, TwirlEffect and VortexEffect, giving them a material made from its shader.
 */
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    /// <summary>The effect's shader, set in the inspector.</summary>
    public Shader shader;
    Material effectMaterial;

    protected Material material
    {
        get
        {
            if (effectMaterial == null)
            {
                effectMaterial = new Material(shader);
                effectMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return effectMaterial;
        }
    }
}
