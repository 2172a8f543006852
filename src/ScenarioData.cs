using System.Collections.Generic;

/// <summary>
/// What a scenario is: its id, difficulty, players and teams, goals, time limit and the mods it
/// needs. A generated map has the id ScenarioID._RANDOM.
/// </summary>
public class ScenarioData
{
	public string scenarioId;
	public ScenarioDifficulty difficulty = ScenarioDifficulty.NORMAL;
	public bool isDLC1Enabled;
	public bool isDesignedForMultiplayer;
	public bool isMarketEnabled = true;
	public MarketOverrideInfo marketOverrideInfo;
	public List<string> requiredModIds = new List<string>();
	public int timeLimitInMonths;

	public List<ScenarioTeam> teams = new List<ScenarioTeam>();
	public List<ScenarioPlayer> players = new List<ScenarioPlayer>();

	public List<ScenarioVictoryConditionGroup> victoryConditionGroups = new List<ScenarioVictoryConditionGroup>();
	/// <summary>
	/// The groups that apply instead of victoryConditionGroups when there is a time limit.
	/// </summary>
	public List<ScenarioVictoryConditionGroup> timeLimitVictoryConditionGroups = new List<ScenarioVictoryConditionGroup>();
	public List<ScenarioVictoryMeasurement> victoryMeasurements = new List<ScenarioVictoryMeasurement>();
	public Dictionary<ScenarioDifficulty, List<int>> victoryMedalBoundaries = new Dictionary<ScenarioDifficulty, List<int>>();

	/// <summary>
	/// The conditions for the difficulty, from the time limit groups when there is a time limit
	/// and from the normal groups otherwise.
	/// </summary>
	public List<ScenarioVictoryCondition> GetVictoryConditions(ScenarioDifficulty difficulty)
	{
		List<ScenarioVictoryConditionGroup> groups = timeLimitInMonths > 0 ? timeLimitVictoryConditionGroups : victoryConditionGroups;
		List<ScenarioVictoryCondition> result = new List<ScenarioVictoryCondition>();
		foreach (ScenarioVictoryConditionGroup group in groups)
		{
			foreach (ScenarioVictoryCondition condition in group.conditions)
			{
				if (condition.difficulty == difficulty)
				{
					result.Add(condition);
				}
			}
		}
		return result;
	}

	public bool HasVictoryConditionType(ScenarioDifficulty difficulty, ScenarioVictoryID victoryId)
	{
		return GetVictoryConditions(difficulty).Exists((condition) => condition.typeId == victoryId);
	}

	public List<ScenarioVictoryMeasurement> GetVictoryMeasurements()
	{
		return victoryMeasurements;
	}

	/// <summary>
	/// The medal thresholds for the difficulty, or null when the scenario gives none.
	/// </summary>
	public List<int> GetVictoryMedalBoundaries(ScenarioDifficulty difficulty)
	{
		victoryMedalBoundaries.TryGetValue(difficulty, out List<int> boundaries);
		return boundaries;
	}

	public void OnPostDeserialise()
	{
		// Start positions are layer refs, found when used: nothing to link.
	}
}
