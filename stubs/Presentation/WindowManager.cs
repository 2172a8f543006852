// Stand-in for the game's presentation layer (the window manager): opening a window logs its message.
using UnityEngine;

public class WindowManager
{
	public static WindowManager instance = new WindowManager();

	public void OpenWindowOverlay<T>(AlertWindowParams windowParams)
	{
		Debug.Log("[UI] open " + typeof(T).Name + ": " + windowParams.message);
	}
}
