/// <summary>
/// A mine built into a mountain: the mine's entrance tile relative to the mountain.
/// </summary>
public class BuildingProductionMountainMineDataInfo : EntityDataComponentInfo
{
	public FloorIntVector2 entranceTileOffset;

	public BuildingProductionMountainMineDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Mountain_Mine;
	}
}
