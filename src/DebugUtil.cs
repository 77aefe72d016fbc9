/*
 * Routes log calls to Unity's Debug.Log only when the flag for the given DebugType is on; flags
 * default to false.
 */
using UnityEngine;

public class DebugUtil
{
	private static bool[] EnableLog;

	/// <summary>
	/// Lazily sizes the flag array to the number of DebugType values; entries not set here stay
	/// false.
	/// </summary>
	private static void SetupLogging()
	{
		if (EnableLog == null) EnableLog = new bool[System.Enum.GetValues(typeof(DebugType)).Length];

		EnableLog[(int)DebugType.PropagationVisualizer] = false;
	}

	public static void Log(DebugType type)
	{
		SetupLogging();
		if (EnableLog[(int)type]) Debug.Log(type);
	}

	public static void Log(object message, DebugType type)
	{
		SetupLogging();
		if (EnableLog[(int)type]) Debug.Log(message);
	}

	public static void Log(object message, UnityEngine.Object context, DebugType type)
	{
		SetupLogging();
		if (EnableLog[(int)type]) Debug.Log(message, context);
	}
}
