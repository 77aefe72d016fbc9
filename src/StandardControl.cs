/*
 * Looks up scene objects lazily: each getter finds a GameObject by its exact name on first use,
 * caches the component, and searches again whenever the cached reference compares equal to null,
 * as it does after the object is destroyed. GetCurrentCamera returns the map camera while
 * GameState.Mode is Map and the main camera otherwise.
 */
using UnityEngine;

public static class StandardControl
{
	static SerializeManager SerializeManager;
	static Camera MainCamera;
	static Camera MapCamera;
	static ShaderManager ShaderManager;

	public static SerializeManager GetSerializeManager()
	{
		if(SerializeManager == null)
		{
			// GameObject.Find returns null when no active object has the name, and GetComponent
			// then throws NullReferenceException.
			SerializeManager = GameObject.Find("Serialize Manager").GetComponent<SerializeManager>();
		}

		return SerializeManager;
	}

	public static Camera GetMainCamera()
	{
		if(MainCamera == null)
		{
			MainCamera = GameObject.Find("Camera Main").GetComponent<Camera>();
		}

		return MainCamera;
	}

	public static Camera GetMapCamera()
	{
		if(MapCamera == null)
		{
			MapCamera = GameObject.Find("Camera Map").GetComponent<Camera>();
		}
		
		return MapCamera;
	}

	public static Camera GetCurrentCamera()
	{
		if(GameState.Mode == GameMode.Map)
		{
			return GetMapCamera();
		}

		return GetMainCamera();
	}

	public static ShaderManager GetShaderManager()
	{
		if(ShaderManager == null)
		{
			ShaderManager = GameObject.Find("Shader Manager").GetComponent<ShaderManager>();
		}

		return ShaderManager;
	}
}
