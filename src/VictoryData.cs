using System.Collections.Generic;

/// <summary>
/// A game's goals and how far each player is towards them.
/// </summary>
public class VictoryData : ISerialisable
{
	public ScenarioDifficulty difficulty;
	public List<ScenarioVictoryCondition> victoryConditions = new List<ScenarioVictoryCondition>();
	public List<ScenarioVictoryConditionGroup> victoryConditionGroups = new List<ScenarioVictoryConditionGroup>();
	public List<ScenarioVictoryMeasurement> victoryMeasurements = new List<ScenarioVictoryMeasurement>();
	/// <summary>
	/// Medal thresholds; empty when the game gives none.
	/// </summary>
	public List<int> medalBoundaries = new List<int>();

	/// <summary>
	/// Keeps copies of the game's goals; a null list is none.
	/// </summary>
	public void OnCreation(ScenarioDifficulty difficulty, List<ScenarioVictoryCondition> victoryConditions, List<ScenarioVictoryConditionGroup> victoryConditionGroups, List<ScenarioVictoryMeasurement> victoryMeasurements, List<int> medalBoundaries)
	{
		this.difficulty = difficulty;
		if (victoryConditions != null)
			this.victoryConditions.AddRange(victoryConditions);
		if (victoryConditionGroups != null)
			this.victoryConditionGroups.AddRange(victoryConditionGroups);
		if (victoryMeasurements != null)
			this.victoryMeasurements.AddRange(victoryMeasurements);
		if (medalBoundaries != null)
			this.medalBoundaries.AddRange(medalBoundaries);
	}

	public void OnPostDeserialise()
	{
		// The victory data keeps no links to other objects.
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(difficulty, buffer, offset);
		offset = DataEncoder.EncodeList(victoryConditions, buffer, offset);
		offset = DataEncoder.EncodeList(victoryConditionGroups, buffer, offset);
		offset = DataEncoder.EncodeList(victoryMeasurements, buffer, offset);
		offset = DataEncoder.Encode(medalBoundaries, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out difficulty, buffer, offset);
		offset = DataEncoder.DecodeList(out victoryConditions, buffer, offset);
		offset = DataEncoder.DecodeList(out victoryConditionGroups, buffer, offset);
		offset = DataEncoder.DecodeList(out victoryMeasurements, buffer, offset);
		offset = DataEncoder.Decode(out medalBoundaries, buffer, offset);
		return offset;
	}
}
