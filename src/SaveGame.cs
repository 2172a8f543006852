using System.Collections.Generic;

/// <summary>
/// A saved game's header: the bundle version it was written with, its scenario and its mods. The
/// game's own bytes are in SaveGameManager.tempGameBuffer when it is loaded.
/// </summary>
public class SaveGame
{
	public int bundleVersion;
	public ScenarioData scenarioData;
	public List<ModInstance> activeModInstances = new List<ModInstance>();
}
