// Stand-in for Unity's Input (UnityEngine): mouse, keys and axes as the host's script set them. Down/up flags last for the next frame the host runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		const int mouseButtonCount = 3;

		static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
		static readonly bool[] heldButtons = new bool[mouseButtonCount];
		static readonly bool[] downButtons = new bool[mouseButtonCount];
		static readonly bool[] upButtons = new bool[mouseButtonCount];
		static readonly Dictionary<string, float> frameAxes = new Dictionary<string, float>();

		/// <summary>
		/// The pointer position. The host sets it in floor units: (x, y) is above the floor point
		/// (x, y), which the camera stand-in maps one to one.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key)
		{
			return heldKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return downKeys.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < mouseButtonCount && heldButtons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < mouseButtonCount && downButtons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < mouseButtonCount && upButtons[button];
		}

		/// <summary>
		/// The axis value for this frame ("Mouse ScrollWheel" is the scroll amount); 0 when unset.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			return frameAxes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		/// <summary>Host: presses or releases a key; a press is seen by GetKeyDown next frame.</summary>
		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld && heldKeys.Add(key))
			{
				downKeys.Add(key);
			}
			else if (!isHeld)
			{
				heldKeys.Remove(key);
			}
		}

		/// <summary>Host: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
		public static void SetMouseButton(int button, bool isHeld)
		{
			if (isHeld && !heldButtons[button])
			{
				downButtons[button] = true;
			}
			else if (!isHeld && heldButtons[button])
			{
				upButtons[button] = true;
			}
			heldButtons[button] = isHeld;
		}

		/// <summary>Host: sets an axis value for the next frame only.</summary>
		public static void SetAxis(string axisName, float value)
		{
			frameAxes[axisName] = value;
		}

		/// <summary>Host: called after each frame; clears the one-frame down/up flags and axes.</summary>
		public static void EndFrame()
		{
			downKeys.Clear();
			for (int i = 0; i < mouseButtonCount; i++)
			{
				downButtons[i] = false;
				upButtons[i] = false;
			}
			frameAxes.Clear();
		}
	}
}
