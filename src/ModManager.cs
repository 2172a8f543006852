using System;

/// <summary>
/// Finds the mods installed on this machine (local folders, workshop items, mods embedded in maps).
/// </summary>
public class ModManager : ResourceSingleton<ModManager>
{
	/// <summary>Which mods a lookup may return in a multiplayer game.</summary>
	public enum MultiplayerMode
	{
		None,
	}

	/// <summary>The mod with the given id (a scenario's unique mod id) and version.</summary>
	public ModEntry GetMod(string id, int version, MultiplayerMode multiplayerMode)
	{
		throw new NotImplementedException("issue 11");
	}
}
