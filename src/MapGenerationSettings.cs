using System.Collections.Generic;

/// <summary>
/// What a generated map is made from: size and seed, the players, the goals and the overrides of
/// the market, techs, buildings and players.
/// </summary>
public class MapGenerationSettings : ISerialisable
{
	public int seed;
	public int width;
	public int height;
	public List<PlayerSpec> players = new List<PlayerSpec>();

	public bool isTerritoryDisabled;
	/// <summary>
	/// Ticks the game lasts; 0 means no limit.
	/// </summary>
	public int tickLimit;
	public float monumentBoostMultiplier = 1f;

	public List<ScenarioVictoryCondition> victoryConditions = new List<ScenarioVictoryCondition>();
	public List<ScenarioVictoryMeasurement> victoryMeasurements = new List<ScenarioVictoryMeasurement>();

	public MarketOverrideInfo marketOverrideInfo;
	public TechOverrideInfo techOverrideInfo;
	public BuildingOverrideInfo buildingOverrideInfo;
	public PlayerOverrideInfo playerOverrideInfo;

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override string ToString()
	{
		return ReusableData.FormatString("MapGenerationSettings - seed:{0}, size:{1}x{2}, players:{3}, tickLimit:{4}", seed, width, height, players.Count, tickLimit);
	}
}
