using System.Collections.Generic;

/// <summary>
/// What a building costs to construct; no costs means it starts active.
/// </summary>
public class BuildingConstructionDataInfo : EntityDataComponentInfo
{
	public List<ItemAmount> costs = new List<ItemAmount>();

	public BuildingConstructionDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Construction;
	}
}
