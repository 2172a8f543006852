/// <summary>
/// How many structures (fields, piers, platforms) a building may place around itself.
/// </summary>
public class BuildingStructuresDataInfo : EntityDataComponentInfo
{
	public int maxStructuresPlaced;

	public BuildingStructuresDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Structures;
	}
}
