/// <summary>
/// A building that makes units (bots) for demands.
/// </summary>
public class BuildingBotCreationData : EntityDataComponent
{
	public BuildingBotCreationData() : base(TypeID.Building_Bot_Creation)
	{
	}

	/// <summary>
	/// Makes a unit for the demand and sends it out from sourceFlag.
	/// </summary>
	public void CreateAndDeployUnit(UnitDemand unitDemand, Flag sourceFlag)
	{
		throw new System.NotImplementedException("issue 6");
	}
}
