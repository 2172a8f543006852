/// <summary>
/// A quantity a game is scored on (e.g. cash), shown against the players.
/// </summary>
public class ScenarioVictoryMeasurement
{
	public ScenarioVictoryMeasurementId typeId;
}
