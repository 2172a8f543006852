// Stand-in for the game's presentation layer (the tooltip by the pointer): a tooltip is logged when it appears or its text changes, and when it goes.
using UnityEngine;

public class Tooltip2UI
{
	public enum State
	{
		DEFAULT,
		SCULPT,
		INVALID_SCULPT,
		INVALID_STRUCTURE,
		REMOVE_STRUCTURE,
	}

	public static Tooltip2UI instance = new Tooltip2UI();

	/// <summary>
	/// What the tooltip shows; null while it is hidden.
	/// </summary>
	public string currentText;

	public void Activate(InputSculptState.SculptMode sculptMode, Tooltip2UI.State state = State.DEFAULT, string message = "")
	{
		Show("sculpt " + sculptMode + ", " + state + ": " + message);
	}

	public void Activate(StructureInfo structureInfo, Tooltip2UI.State state = State.DEFAULT, string message = "")
	{
		Show("structure " + (structureInfo == null ? "none" : structureInfo.name) + ", " + state + ": " + message);
	}

	public void Deactivate()
	{
		if (currentText != null)
		{
			Debug.Log("[UI] tooltip hidden");
		}
		currentText = null;
	}

	void Show(string text)
	{
		if (text != currentText)
		{
			Debug.Log("[UI] tooltip " + text);
		}
		currentText = text;
	}
}
