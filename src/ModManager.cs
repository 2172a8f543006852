using System;
using System.IO;

/// <summary>
/// Finds the mods installed on this machine (local folders under MOD_DIR, default under the temp
/// folder; workshop items; mods embedded in maps).
/// </summary>
public class ModManager : ResourceSingleton<ModManager>
{
	/// <summary>Which mods a lookup may return in a multiplayer game.</summary>
	public enum MultiplayerMode
	{
		None,
	}

	/// <summary>The folder holding one folder per local mod.</summary>
	public string GetModsDirectory()
	{
		return Directory.CreateDirectory(Environment.GetEnvironmentVariable("MOD_DIR") ?? Path.Combine(Path.GetTempPath(), "ProjectRome", "Mods")).FullName;
	}

	/// <summary>The mod with the given id (a scenario's unique mod id) and version.</summary>
	public ModEntry GetMod(string id, int version, MultiplayerMode multiplayerMode)
	{
		return new ModEntry(ModEntry.GetIdFromScenarioDataUniqueId(id), ModEntry.GetTypeFromScenarioDataUniqueId(id));
	}
}
