using System.Collections.Generic;

/// <summary>
/// The needs a building is actively sourcing, by item type and by item category.
/// </summary>
public class BuildingActiveNeedsData : EntityDataComponent
{
	public Dictionary<ItemID, BuildingActiveNeed> activeNeedItemDict = new Dictionary<ItemID, BuildingActiveNeed>();
	public Dictionary<int, BuildingActiveNeed> activeNeedCategoryDict = new Dictionary<int, BuildingActiveNeed>();

	public BuildingActiveNeedsData() : base(TypeID.Building_Active_Needs)
	{
	}
}
