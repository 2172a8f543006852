/// <summary>
/// How much a proximity-boost building boosts the tiles around it.
/// </summary>
public class BuildingProximityBoostDataInfo : EntityDataComponentInfo
{
	public float boost;

	public BuildingProximityBoostDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Proximity_Boost;
	}
}
