/// <summary>
/// The kinds of goal a ScenarioVictoryCondition can set.
/// </summary>
public enum ScenarioVictoryID
{
	Domination,
	Cash_Money_Balance,
	Most_Cash_Money,
	Most_Victory_Points,
	Victory_Points,
	Recover_Crashed_Colony_Ship,
}
