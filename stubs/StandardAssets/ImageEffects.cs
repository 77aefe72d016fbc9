/*
 * Small working replacement for Standard Assets' ImageEffects, written from its callers TwirlEffect
 * and VortexEffect.
 */
using UnityEngine;

public static class ImageEffects
{
    /// <summary>Hands angle, center and radius to the material and renders source through it.</summary>
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        material.SetFloat("_Angle", angle);
        material.SetVector("_Center", center);
        material.SetVector("_Radius", radius);
        Graphics.Blit(source, destination, material);
    }
}
