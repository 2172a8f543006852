using UnityEngine;

/// <summary>
/// Developer switches. While isOn, holding shift bypasses some sculpting checks and holding G at
/// the start of a sandbox game hands the local player to the AI.
/// </summary>
public class DevTools : ResourceSingleton<DevTools>
{
	public bool isOn;

	/// <summary>
	/// True while the developer tools are on and either shift key is held.
	/// </summary>
	public bool IsShift()
	{
		return isOn && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
	}
}
