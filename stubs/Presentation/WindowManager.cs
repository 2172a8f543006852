// Stand-in for the game's presentation layer (the window manager): opening a window logs its message and keeps its parameters.
using UnityEngine;

public class WindowManager
{
	public static WindowManager instance = new WindowManager();

	/// <summary>
	/// The parameters of the window opened last.
	/// </summary>
	public AlertWindowParams lastWindowParams;

	public void OpenWindowOverlay<T>(AlertWindowParams windowParams)
	{
		lastWindowParams = windowParams;
		Debug.Log("[UI] open " + typeof(T).Name + ": " + windowParams.message);
	}
}
