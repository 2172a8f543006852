// Stand-in for the game's presentation layer (the in-game HUD): toasts are logged; the market button and the last error message are kept.
using UnityEngine;

public class GameUI
{
	public static GameUI instance = new GameUI();

	/// <summary>
	/// The market button; the game shows it only when the market is on.
	/// </summary>
	public Transform marketBtn = new GameObject("MarketButton").transform;

	/// <summary>
	/// The last placement error the structure tool reported.
	/// </summary>
	public string lastErrorMessage;

	public void ActivateInfoToast(InfoToast.Type type, string title, string message)
	{
		Debug.Log("[UI] toast " + type + ": " + title + " - " + message);
	}
}
