using System.Collections.Generic;

/// <summary>
/// A game's goals and how far each player is towards them.
/// </summary>
public class VictoryData : ISerialisable
{
	public void OnCreation(ScenarioDifficulty difficulty, List<ScenarioVictoryCondition> victoryConditions, List<ScenarioVictoryConditionGroup> victoryConditionGroups, List<ScenarioVictoryMeasurement> victoryMeasurements, List<int> medalBoundaries)
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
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
