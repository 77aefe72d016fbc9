/*
 * Holds shader assets assigned in the Unity inspector, one per combination of outline, shadow,
 * wind, cutout and transparent variants, for other code to fetch through
 * StandardControl.GetShaderManager; it has no behaviour of its own.
 */
using UnityEngine;

public class ShaderManager : MonoBehaviour
{
	public Shader ActiveObject;
	public Shader ActiveObjectOutline;
	public Shader ActiveObjectShadow;
	public Shader ActiveObjectShadowOutline;
	public Shader ActiveObjectWind;
	public Shader ActiveObjectOutlineWind;
	public Shader ActiveObjectShadowWind;
	public Shader ActiveObjectShadowOutlineWind;
	public Shader ActiveObjectShadowCutout;
	public Shader ActiveObjectShadowCutoutOutline;
	public Shader ActiveObjectShadowTransparent;
	public Shader ActiveObjectShadowTransparentOutline;
}
