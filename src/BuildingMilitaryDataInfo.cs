using System.Collections.Generic;

/// <summary>
/// A military building's target locations, relative to its base origin; the first one is where
/// it attacks from.
/// </summary>
public class BuildingMilitaryDataInfo : EntityDataComponentInfo
{
	public List<FloorIntVector2Direction> targetLocations = new List<FloorIntVector2Direction>();

	public BuildingMilitaryDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Military;
	}
}
