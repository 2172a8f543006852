/// <summary>
/// One goal of a scenario, for one difficulty (e.g. a cash balance of amount on HARD).
/// </summary>
public class ScenarioVictoryCondition
{
	public ScenarioVictoryID typeId;
	public ScenarioDifficulty difficulty;
	public int amount;
}
