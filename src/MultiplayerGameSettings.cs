using System.Collections.Generic;

/// <summary>
/// What the host chose in the multiplayer lobby: a generated map or a scenario, the players, mods,
/// fog of war, time limit and goals.
/// </summary>
public class MultiplayerGameSettings : ISerialisable
{
	public ScenarioGame.Type scenarioGameType;
	public ulong scenarioPublishedFileId;
	public MapGenerationSettings mapGenerationSettings;
	public List<PlayerSpec> playerSpecs = new List<PlayerSpec>();
	public List<string> modIds = new List<string>();
	public bool isDLC1Enabled;
	public GameSettingFogOfWar fogOfWar;
	/// <summary>
	/// Months the game lasts; 0 means no limit.
	/// </summary>
	public int timeLimitInMonths;
	public List<ScenarioVictoryConditionGroup> victoryConditionGroups = new List<ScenarioVictoryConditionGroup>();

	public List<ScenarioVictoryConditionGroup> GetVictoryConditionGroups()
	{
		return victoryConditionGroups;
	}

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
