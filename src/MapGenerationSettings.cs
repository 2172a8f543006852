/*
 * Holds the inputs a map is generated from and writes them to, or reads them from, a save buffer.
 * Serialise and Deserialise handle the same fields in the same order. Each step takes the offset
 * the previous step returned, so adding, removing or moving a field in one method needs the same
 * change in the other. ToString gives a one-line summary of the seed, size, player count and tick
 * limit.
 */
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

	/// <summary>
	/// The four override infos are written one by one after the victory lists, by EncodeObj rather
	/// than EncodeList.
	/// </summary>
	public MarketOverrideInfo marketOverrideInfo;
	public TechOverrideInfo techOverrideInfo;
	public BuildingOverrideInfo buildingOverrideInfo;
	public PlayerOverrideInfo playerOverrideInfo;

	/// <summary>
	/// Writes seed, size, players, territory flag, limits, multiplier, the victory lists and then
	/// the four override infos; the returned offset is just past the last override.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(seed, buffer, offset);
		offset = DataEncoder.Encode(width, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		offset = DataEncoder.EncodeList(players, buffer, offset);
		offset = DataEncoder.Encode(isTerritoryDisabled, buffer, offset);
		offset = DataEncoder.Encode(tickLimit, buffer, offset);
		offset = DataEncoder.Encode(monumentBoostMultiplier, buffer, offset);
		offset = DataEncoder.EncodeList(victoryConditions, buffer, offset);
		offset = DataEncoder.EncodeList(victoryMeasurements, buffer, offset);
		offset = DataEncoder.EncodeObj(marketOverrideInfo, buffer, offset);
		offset = DataEncoder.EncodeObj(techOverrideInfo, buffer, offset);
		offset = DataEncoder.EncodeObj(buildingOverrideInfo, buffer, offset);
		offset = DataEncoder.EncodeObj(playerOverrideInfo, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Reads in Serialise's exact order; each decoded list and object is assigned through an out
	/// parameter, so it replaces what the field held, including the empty lists set at
	/// construction.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out seed, buffer, offset);
		offset = DataEncoder.Decode(out width, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		offset = DataEncoder.DecodeList(out players, buffer, offset);
		offset = DataEncoder.Decode(out isTerritoryDisabled, buffer, offset);
		offset = DataEncoder.Decode(out tickLimit, buffer, offset);
		offset = DataEncoder.Decode(out monumentBoostMultiplier, buffer, offset);
		offset = DataEncoder.DecodeList(out victoryConditions, buffer, offset);
		offset = DataEncoder.DecodeList(out victoryMeasurements, buffer, offset);
		offset = DataEncoder.DecodeObj(out marketOverrideInfo, buffer, offset);
		offset = DataEncoder.DecodeObj(out techOverrideInfo, buffer, offset);
		offset = DataEncoder.DecodeObj(out buildingOverrideInfo, buffer, offset);
		offset = DataEncoder.DecodeObj(out playerOverrideInfo, buffer, offset);
		return offset;
	}

	public override string ToString()
	{
		// For example, seed 42, 64 by 48, two players and tickLimit 0 give "MapGenerationSettings
		// - seed:42, size:64x48, players:2, tickLimit:0".
		return ReusableData.FormatString("MapGenerationSettings - seed:{0}, size:{1}x{2}, players:{3}, tickLimit:{4}", seed, width, height, players.Count, tickLimit);
	}
}
