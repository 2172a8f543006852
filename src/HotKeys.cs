using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The key bound to each hot key action.
/// </summary>
public static class HotKeys
{
	/// <summary>
	/// Held while scrolling in the map editor to change the brush scale.
	/// </summary>
	public static Dictionary<HotKeyID, KeyCode> hotkeyDict = new Dictionary<HotKeyID, KeyCode>()
	{
		{ HotKeyID.MapEditorChangeScale, KeyCode.LeftAlt },
	};
}
