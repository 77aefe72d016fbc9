/*
 * Holds the game's global state in static fields: mode, game clock, difficulty, plant tuning
 * values, outline colours and per-frame input latches. The Update and LateUpdate of the single
 * component instance advance the clock and difficulty and clear the latches at the end of each
 * frame. TutorialMode and PeacefulMode live in Settings and are saved on every set. OnSerialize
 * and OnDeserialize write and read a versioned "GameState" element whose field names must match on
 * both sides.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class GameState : MonoBehaviour
{
	public static bool UseInstantiate = true;
	public static float Version = 1.0f;
	public static int MinorVersion = 10;
	public static bool IsPellaRaBuild = true;
	public static bool DeveloperMode = true;
	private static bool isShuttingDown = false;
	private static bool isLoadingLevel = false;
	public static bool IsDeserializing = false;
	public static bool IsFinishingDeserialization = false;
	public static string PlayerName = string.Empty;
	public static bool IsGoingInMouseDirection = false;
	public static float HumdidityLossModifier = 0.001f;
	public static float FertilityLossModifier = 0.00015f;
	public static float MinimumInitialFertility = 0.7f;
	public static float MaximumInitialFertility = 1.0f;
	public static float WitheredThreshold = 0.3f;
	public static float GrowSpeedModifier = 1.0f;
	public static float DifficultyModifier = 1.0f;

	public static bool DrawPlantsFertility = true;
	public static bool DrawPlantsHumidity = true;

	/// <summary>
	/// Example: Version 1.0, MinorVersion 10 and DeveloperMode on give "1.0.10 - DevMode".
	/// </summary>
	public static string StringVersion
	{
		get
		{
			string ret = Version.ToString("0.0");
			if (MinorVersion > 0) ret += "." + MinorVersion;
			if (DeveloperMode) ret += " - DevMode";
			return ret;
		}
	}

	public static bool IsShuttingDown
	{
		get { return isShuttingDown; }
	}

	public static bool IsLoadingLevel
	{
		get { return isLoadingLevel; }
		set { isLoadingLevel = value; }
	}

	public static void OnLevelWasLoaded()
	{
		isLoadingLevel = false;
	}

	void OnApplicationQuit()
	{
		isShuttingDown = true;
	}

	public static TutorialMode TutorialMode
	{
		get
		{
			return (TutorialMode)Settings.GetInt("TutorialMode", (int)TutorialMode.ForBeginners);
		}
		set
		{
			Settings.SetInt("TutorialMode", (int)value);
			Settings.Save();
		}
	}

	public static bool PeacefulMode
	{
		get
		{
			return Settings.GetBool("PeacefulMode", false);
		}
		set
		{
			Settings.SetBool("PeacefulMode", value);
			Settings.Save();
		}
	}

	public static GameMode Mode = GameMode.Game;
	private static bool isMouseOverGui;

	private static bool nextMouseOverGui;

	/// <summary>
	/// Setting true on a rising edge sends OnMouseExit to every MouseOverHighlight and takes effect
	/// at once. LateUpdate then copies nextMouseOverGui in and clears it, so a caller must set true
	/// every frame to keep it true. It drops to false one LateUpdate after the last set.
	/// </summary>
	public static bool IsMouseOverGui
	{
		get
		{
			return isMouseOverGui;
		}
		set
		{
			if (value && !isMouseOverGui)
			{
				// OnMouseEnter / OnMouseExit is called sequencially / or not at all in Unity:
				// http://answers.unity3d.com/questions/323316/onmouseenter-and-onmouseexit-not-triggered-when-mou.html

				// However OnMouseOver is called before this so we can predictibly know all scene props have moused exit
				// http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnMouseOver.html

				var mouseOver = FindObjectsOfType(typeof(MouseOverHighlight));
				foreach (MonoBehaviour script in mouseOver)
				{
					script.BroadcastMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				}

				isMouseOverGui = true;
			}

			nextMouseOverGui = value;
		}
	}

	public static SkipCutscene SkipCutsceneFunction = null;

	public static Color NpcOutlineColor = new Color(0, 0.168627453f, 0.69411767f, 0.9f);
	public static Color PlayerOutlineColor = new Color(0, 0.8745098f, 0.21176471f, 0.0f);
	public static Color ActiveObjectOutlineColor = new Color(0.6509804f, 0.28235295f, 0.078431375f, 0.9f);
	public static Color PlantOutlineColor = new Color(0, 0.8745098f, 0.21176471f, 0.9f);
	public static Color ZombieOutlineColor = new Color(0.6784314f, 0.0f, 0.054901961f, 0.9f);
	public static Color InvincibleOutlineColor = new Color(1.0f, 0.8f, 0, 0.8f);

	public static float GameTimeScale = 1.0f;
	public static int DishesAccepted = 0;
	/// <summary>
	/// One slot per AStar grid cell.
	/// </summary>
	public static Fence[,] Fences = new Fence[AStar.Width, AStar.Height];

	/// <summary>
	/// Unity's deltaTime, already scaled by Time.timeScale, further scaled by GameTimeScale.
	/// </summary>
	public static float deltaTime
	{
		get
		{
			return UnityEngine.Time.deltaTime * GameTimeScale;
		}
	}

	public static void SetTimeScale(float newTimeScale)
	{
		float oldTimeScale = GameTimeScale;
		GameTimeScale = newTimeScale;

		// MouseOverHighlight scripts are notified only when the scale actually changes. The
		// coroutine pause and resume below runs on every call.
		if (newTimeScale != oldTimeScale)
		{
			var mouseOver = FindObjectsOfType(typeof(MouseOverHighlight));
			foreach (MouseOverHighlight script in mouseOver)
			{
				script.SendMessage("OnGameTimeScaleChange", SendMessageOptions.DontRequireReceiver);
			}
		}

		if (GameTimeScale == 0.0f)
			CM.PauseAllCoroutines();
		else
			CM.ResumeAllCoroutines();
	}

	public static bool IsMouseDownUsed = false;

	public static void MouseDownUsed()
	{
		IsMouseDownUsed = true;
	}

	/// <summary>
	/// True only on the frame the button goes down, and only if no one has called MouseDownUsed
	/// this frame; LateUpdate clears that mark.
	/// </summary>
	public static bool IsMouseDown(int mouseButton)
	{
		return Input.GetMouseButtonDown(mouseButton) && !IsMouseDownUsed;
	}

	public static float Time;

	void Update()
	{
		if (Mode == GameMode.Game || Mode == GameMode.Cutscene)
		{
			Time += deltaTime;
		}

		if (Mode == GameMode.Game)
		{
			// Difficulty rises by 0.5 per hour of scaled game time, capped at 1. Example: from 0.5
			// it reaches 1.0 after 3600 game seconds at GameTimeScale 1.
			DifficultyModifier = Mathf.Clamp01(DifficultyModifier + deltaTime * 0.5f / (60 * 60));
		}
	}

	public static void ReduceDifficulty(float amount = 0.2f)
	{
		// The floor is 0.5. Example: 0.6 minus the default 0.2 gives 0.4, which clamps to 0.5.
		DifficultyModifier = Mathf.Clamp(DifficultyModifier - amount, 0.5f, 1.0f);
	}

	void LateUpdate()
	{
		IsMouseDownUsed = false;
		isMouseOverGui = nextMouseOverGui;
		nextMouseOverGui = false;

		// A skip callback is cleared on the first LateUpdate back in Game mode.
		if (Mode == GameMode.Game && SkipCutsceneFunction != null)
		{
			SkipCutsceneFunction = null;
		}
	}

	public static void OnStartNewGame()
	{
		DishesAccepted = 0;
		Time = 0;
		DifficultyModifier = 1f;
	}

	public static void OnSerialize(SerializerBaseWriter writer)
	{
		writer.WriteStartElement("GameState", "Version", "2");

		writer.Write("PlayerName", PlayerName);
		writer.Write("Time", Time);
		writer.Write("DishesCooked", DishesAccepted);
		writer.Write("DifficultyModifier", DifficultyModifier);
		
		writer.Write("DrawPlantsFertility", DrawPlantsFertility);
		writer.Write("DrawPlantsHumidity", DrawPlantsHumidity);

		writer.Write("HumdidityLossModifier", HumdidityLossModifier);
		writer.Write("FertilityLossModifier", FertilityLossModifier);
		writer.Write("GrowSpeedModifier", GrowSpeedModifier);

		writer.Write("TutorialMode", (int)TutorialMode);
		// The key "PeacfulMode" is spelled the same way in OnDeserialize; both must change
		// together.
		writer.Write("PeacfulMode", PeacefulMode);

		writer.WriteEndElement();
	}

	public static void OnDeserialize(SerializerBaseReader reader)
	{
		if (reader.ReadToFollowing("GameState"))
		{
			// An element with no attributes is read as version 1. int.TryParse sets version to 0
			// when the attribute fails to parse, and then no fields are read.
			int version = 1;
			if (reader.HasAttributes())
			{
				int.TryParse(reader.GetAttribute("Version"), out version);
			}

			if (version >= 1)
			{
				PlayerName = reader.ReadString("PlayerName");
				Time = reader.ReadFloat("Time");
				DishesAccepted = reader.ReadInt("DishesCooked");
				DifficultyModifier = reader.ReadFloat("DifficultyModifier");

				DrawPlantsFertility = reader.ReadBool("DrawPlantsFertility");
				DrawPlantsHumidity = reader.ReadBool("DrawPlantsHumidity");

				HumdidityLossModifier = reader.ReadFloat("HumdidityLossModifier");
				FertilityLossModifier = reader.ReadFloat("FertilityLossModifier");
				GrowSpeedModifier = reader.ReadFloat("GrowSpeedModifier");

				// Assigning through the property also writes the value to Settings and saves it.
				TutorialMode = (TutorialMode)reader.ReadInt("TutorialMode");
			}

			if(version >= 2)
			{
				// Version 1 data has no such field, so PeacefulMode keeps its Settings value.
				PeacefulMode = reader.ReadBool("PeacfulMode");
			}
		}
	}

	public static void SetResolution(int width, int height, bool fullscreen)
	{
		if (!fullscreen)
		{
			// In windowed mode the requested size shrinks by 4 by 40; for example 1280x720 becomes
			// 1276x680.
			width -= 4;
			height -= 40;
		}

		Screen.SetResolution(width, height, fullscreen);
	}

	public static void Quit()
	{
		// Weird Unity bugs with Application.Quit, so
		// set resolution tiny prior to .quit.

		SetResolution(10, 10, false);
		Application.Quit();
	}
}
