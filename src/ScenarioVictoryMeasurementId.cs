/// <summary>
/// The quantities a ScenarioVictoryMeasurement can score a game on.
/// </summary>
public enum ScenarioVictoryMeasurementId
{
	CashMoney,
	VictoryPoints,
}
