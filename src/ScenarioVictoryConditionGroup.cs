using System.Collections.Generic;

/// <summary>
/// Victory conditions that are won together.
/// </summary>
public class ScenarioVictoryConditionGroup
{
	public List<ScenarioVictoryCondition> conditions = new List<ScenarioVictoryCondition>();
}
