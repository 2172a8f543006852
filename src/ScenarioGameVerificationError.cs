/// <summary>
/// One reason a scenario made in the map editor cannot be played yet.
/// </summary>
public class ScenarioGameVerificationError
{
	public enum Type
	{
		Unset_Starting_Player_Position,
		Invalid_Starting_Player_Position,
		No_Playable_Players,
		No_Title,
		No_Thumbnail,
		No_Victory_Conditions,
		Domination_No_Enemies,
		Cash_Goal_No_Market,
		Victory_Point_Goal_No_Runestones,
		Recover_Crashed_Colony_Ship_Goal_No_Crashed_Colony_Ships,
		Unreachable_Mountain_Mines,
	}

	public Type type;
	public ScenarioPlayer scenarioPlayer;
	public Entity entity;

	public override string ToString()
	{
		return type + (entity != null ? " #" + entity.uid : "");
	}
}
