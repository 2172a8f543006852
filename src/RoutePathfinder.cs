/// <summary>
/// Finds sources over the road network: buildings holding items for item demands, and
/// buildings able to send a unit for unit demands.
/// </summary>
public static class RoutePathfinder
{
	/// <summary>
	/// Sends items toward the demanding building, lowering itemDemand.amount by what was found.
	/// </summary>
	public static void SourceItems(ItemDemand itemDemand)
	{
		throw new System.NotImplementedException("issue 6");
	}

	public static void SourceCategoryItems(ItemCategoryDemand itemCategoryDemand)
	{
		throw new System.NotImplementedException("issue 6");
	}

	/// <summary>
	/// Finds the nearest building that can make a unit of that type for the target building (or,
	/// when it is null, for the route at targetFlag); sourceBuilding is null when none is reachable.
	/// </summary>
	public static void SourceUnit(UnitID unitTypeId, Building targetBuilding, Flag targetFlag, out Building sourceBuilding, out Flag sourceFlag)
	{
		throw new System.NotImplementedException("issue 6");
	}
}
