/*
 * Holds the lobby host's choices as one record that is saved or sent byte by byte through
 * DataEncoder. Serialise and Deserialise walk the same nine fields in the same order, and each
 * step returns the offset just past its bytes. Adding, removing or reordering a field in one
 * method but not the other shifts every later field.
 */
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

	/// <summary>
	/// Returns the stored list itself, so a caller that changes it changes these settings.
	/// </summary>
	public List<ScenarioVictoryConditionGroup> GetVictoryConditionGroups()
	{
		return victoryConditionGroups;
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(scenarioGameType, buffer, offset);
		offset = DataEncoder.Encode(scenarioPublishedFileId, buffer, offset);
		offset = DataEncoder.EncodeObj(mapGenerationSettings, buffer, offset);
		offset = DataEncoder.EncodeList(playerSpecs, buffer, offset);
		offset = DataEncoder.Encode(modIds, buffer, offset);
		offset = DataEncoder.Encode(isDLC1Enabled, buffer, offset);
		offset = DataEncoder.Encode(fogOfWar, buffer, offset);
		offset = DataEncoder.Encode(timeLimitInMonths, buffer, offset);
		offset = DataEncoder.EncodeList(victoryConditionGroups, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Mirrors Serialise step for step. Each decoded list replaces the one the field was created
	/// with, and the returned offset is where the next object in the buffer starts.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out scenarioGameType, buffer, offset);
		offset = DataEncoder.Decode(out scenarioPublishedFileId, buffer, offset);
		offset = DataEncoder.DecodeObj(out mapGenerationSettings, buffer, offset);
		offset = DataEncoder.DecodeList(out playerSpecs, buffer, offset);
		offset = DataEncoder.Decode(out modIds, buffer, offset);
		offset = DataEncoder.Decode(out isDLC1Enabled, buffer, offset);
		offset = DataEncoder.Decode(out fogOfWar, buffer, offset);
		offset = DataEncoder.Decode(out timeLimitInMonths, buffer, offset);
		offset = DataEncoder.DecodeList(out victoryConditionGroups, buffer, offset);
		return offset;
	}
}
