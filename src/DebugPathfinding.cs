/*
 * Provides an in-editor, step-by-step viewer for the A* search, drawn with scene gizmos. Awake
 * freezes time, switches the game to menu mode and hides the drawings under the "Debug" object.
 * The on-screen buttons set a step counter, resume time to walk the path, or call Finish, which
 * restores time and mode, shows the drawings again and destroys this object. Each gizmo pass reads
 * the grid arrays that AStar.Instance exposes. It outlines open and closed cells with their g, h
 * and g+h values and a parent arrow, then traces the parent chain from the nearest position.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Awake and the gizmo callbacks run in the editor as well, so the pause
/// and hide in Awake also happen outside play mode.
/// </summary>
[ExecuteInEditMode]
public class DebugPathfinding : MonoBehaviour
{
	/// <summary>
	/// Set only by Finish; IsFinished reports it.
	/// </summary>
	bool isFinished;
	GameObject DebugObject;
	/// <summary>
	/// Public and only written here: the buttons set it to 1 or 10 and nothing in this class reads
	/// it or counts it down.
	/// </summary>
	public int nextStepCounter;

	/// <summary>
	/// Glyph width as a fraction of glyph height; with size 0.2 each digit is 0.06 wide.
	/// </summary>
	float numberWidthModifier = 0.3f;

	void Awake()
	{
		// A time scale of zero stops time-driven movement so the search can be stepped by hand;
		// "Walk Path" and Finish set it back to 1.
		Time.timeScale = 0;
		GameState.Mode = GameMode.Menu;
		// GameObject.Find returns null when no object is named "Debug", and the SendMessage call
		// on the next line would then throw.
		DebugObject = GameObject.Find("Debug");
		DebugObject.SendMessage("HideAllDrawings", SendMessageOptions.DontRequireReceiver);
	}

	void OnGUI()
	{
		if (GUI.Button(
			new Rect(20, Screen.height - 50, 130, 40),
			"Next Step"))
		{
			nextStepCounter = 1;
		}
		if (GUI.Button(
			new Rect(170, Screen.height - 50, 130, 40),
			"Next 10 Step"))
		{
			nextStepCounter = 10;
		}
		if (GUI.Button(
			new Rect(320, Screen.height - 50, 130, 40),
			"Walk Path"))
		{
			// Resumes play without finishing, so this object and its gizmos stay alive while the
			// path is walked.
			Time.timeScale = 1;
			GameState.Mode = GameMode.Game;
		}
		if (GUI.Button(
			new Rect(470, Screen.height - 50, 130, 40),
			"Finish Debug"))
		{
			Finish();
		}
	}

	/// <summary>
	/// Undoes each step of Awake, then destroys the object. IsFinished only reads true if the
	/// caller still holds a reference after the destroy.
	/// </summary>
	public void Finish()
	{
		isFinished = true;
		Time.timeScale = 1;
		GameState.Mode = GameMode.Game;
		DebugObject.SendMessage("ShowAllDrawings", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}

	public bool IsFinished()
	{
		return isFinished;
	}

	/// <summary>
	/// Cell overlays are drawn first and the path second, so the yellow path lines sit on top of
	/// the cell markers.
	/// </summary>
	void OnDrawGizmos()
	{
		DrawWhichList();
		DrawClosestPath();
	}

	/// <summary>
	/// Walks parents[] from the nearest position back toward the start and draws a yellow segment
	/// per link. A parent of (0,0) is taken as "no parent": that link is not drawn and the walk
	/// stops. The cap of 512 steps ends the loop if the parent chain cycles.
	/// </summary>
	void DrawClosestPath()
	{
		var lastIntVector = AStar.Instance.GetNearestPosition();
		var currentIntVector = lastIntVector;
		var parents = AStar.Instance.GetParents();

		Gizmos.color = new Color(1, 1, 0);
		int limitToStopLoop = 0;
		while (true)
		{
			currentIntVector = parents[lastIntVector.x, lastIntVector.y];

			if (currentIntVector.x != 0 || currentIntVector.y != 0)
				Gizmos.DrawLine(new Vector3(lastIntVector.x, 0,
					lastIntVector.y), new Vector3(currentIntVector.x, 0,
					currentIntVector.y));

			lastIntVector = currentIntVector;

			limitToStopLoop++;

			if (currentIntVector.x == 0 && currentIntVector.y == 0)
				break;

			if (limitToStopLoop >= 512)
				break;
		}
	}

	/// <summary>
	/// Scans every grid cell and shows only the open and closed ones. Each gets a wire square, g at
	/// the lower left, h right-aligned at the lower right, g+h at the upper left, and a half-unit
	/// line pointing toward its parent.
	/// </summary>
	void DrawWhichList()
	{
		var whichList = AStar.Instance.GetWhichList();
		var gValues = AStar.Instance.GetGValues();
		var hValues = AStar.Instance.GetHValues();
		var parents = AStar.Instance.GetParents();
		var offset = AStar.Instance.GetWhichListOffset();

		for (int x = 0; x < AStar.Width; x++)
		{
			for (int z = 0; z < AStar.Height; z++)
			{
				// Subtracting the offset turns the stored marker back into an AStarListOffset
				// value. Any value that is neither Open nor Closed falls through the switch and
				// draws nothing.
				var value = whichList[x, z] - offset;
				// Cells are flat wire boxes 0.02 high and 0.98 wide, so neighbouring outlines stay
				// a little apart.
				float markerHeight = 0.02f;

				switch ((AStarListOffset)value)
				{
					case AStarListOffset.Open:

						Gizmos.color = new Color(0, 1, 0);
						Gizmos.DrawWireCube(new Vector3(x, markerHeight / 2, z), new Vector3(0.98f, markerHeight, 0.98f));

						DrawNumber(gValues[x, z].ToString(), 0.2f, new Vector3(x - 0.4f, markerHeight, z - 0.2f));
						DrawNumber(hValues[x, z].ToString(), 0.2f, new Vector3(x + 0.4f, markerHeight, z - 0.2f), true);
						DrawNumber((gValues[x, z] + hValues[x, z]).ToString(), 0.2f, new Vector3(x - 0.4f, markerHeight, z + 0.4f));

						var parentDirection = new Vector3(parents[x, z].x, 0, parents[x, z].y) - new Vector3(x, 0, z);
						// If the parent is the cell itself, the difference is zero and Normalize
						// leaves it zero, so the arrow has no length.
						parentDirection.Normalize();

						Gizmos.DrawLine(new Vector3(x, 0, z), new Vector3(x, 0, z) + parentDirection * 0.5f);

						break;
					// Same drawing as Open, with blue instead of green.
					case AStarListOffset.Closed:

						Gizmos.color = new Color(0, 0, 1);
						Gizmos.DrawWireCube(new Vector3(x, markerHeight / 2, z), new Vector3(0.98f, markerHeight, 0.98f));

						DrawNumber(gValues[x, z].ToString(), 0.2f, new Vector3(x - 0.4f, markerHeight, z - 0.2f));
						DrawNumber(hValues[x, z].ToString(), 0.2f, new Vector3(x + 0.4f, markerHeight, z - 0.2f), true);
						DrawNumber((gValues[x, z] + hValues[x, z]).ToString(), 0.2f, new Vector3(x - 0.4f, markerHeight, z + 0.4f));

						var parentDirection2 = new Vector3(parents[x, z].x, 0, parents[x, z].y) - new Vector3(x, 0, z);
						parentDirection2.Normalize();

						Gizmos.DrawLine(new Vector3(x, 0, z), new Vector3(x, 0, z) + parentDirection2 * 0.5f);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Lays out one glyph per character, stepping right by size * 1.5 * numberWidthModifier. With
	/// rightAlign the whole string shifts left by its width, so it ends near the given point.
	/// Example: size 0.2 gives a step of 0.09, and "123" right-aligned at x+0.4 starts at x+0.13
	/// and ends at x+0.37.
	/// </summary>
	void DrawNumber(string number, float size, Vector3 topLeftPosition, bool rightAlign = false)
	{
		Gizmos.color = Color.white;
		float rightAlignDeltaposition = 0;
		float delta = size * 1.5f * numberWidthModifier;
		if (rightAlign) rightAlignDeltaposition = -delta * number.Length;

		for (int n = 0; n < number.Length; n++)
		{
			DrawNumberCharacter(number[n], size, topLeftPosition + new Vector3(delta * n + rightAlignDeltaposition, 0, 0));
		}
	}

	/// <summary>
	/// Draws one digit as straight segments on the XZ plane, from topLeftPosition down to z - size,
	/// with width size * numberWidthModifier. Any character other than '0' to '9', such as a minus
	/// sign, draws nothing.
	/// </summary>
	void DrawNumberCharacter(char number, float size,
		Vector3 topLeftPosition)
	{
		switch (number)
		{
			case '1':
				Gizmos.DrawLine(topLeftPosition + new Vector3(size / 2 * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size / 2 * numberWidthModifier, 0, -size));
				break;
			case '2':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				break;
			case '3':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size),
					topLeftPosition + new Vector3(0, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				break;
			case '4':
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, 0));
				break;
			case '5':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				break;
			case '6':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(0, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				break;
			case '7':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				break;
			case '8':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size),
					topLeftPosition + new Vector3(0, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size),
					topLeftPosition + new Vector3(0, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size / 2),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2));
				break;
			case '9':
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size / 2),
					topLeftPosition + new Vector3(0, 0, -size / 2));
				break;
			case '0':
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, 0),
					topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(size * numberWidthModifier, 0, -size),
					topLeftPosition + new Vector3(0, 0, -size));
				Gizmos.DrawLine(topLeftPosition + new Vector3(0, 0, -size),
					topLeftPosition + new Vector3(0, 0, 0));
				break;
		}
	}
}
