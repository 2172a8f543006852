using System;
using System.Collections.Generic;

/// <summary>
/// Finds sources over the road network: buildings holding items for item demands, and
/// buildings able to send a unit for unit demands. The network is searched breadth first from
/// flag to flag over the land routes joining them, so the nearest source (in routes) wins.
/// </summary>
public static class RoutePathfinder
{
	/// <summary>
	/// Sends items toward the demanding building, lowering itemDemand.amount by what was found.
	/// </summary>
	public static void SourceItems(ItemDemand itemDemand)
	{
		Source(itemDemand.sourcingBuilding, _typeId => _typeId == itemDemand.itemTypeId, ref itemDemand.amount, itemDemand, itemDemand.sourceType == ItemDemand.SourceType.Storage ? itemDemand.sourcingBuilding.temporaryStorageData.importBuildingHash : null);
	}

	public static void SourceCategoryItems(ItemCategoryDemand itemCategoryDemand)
	{
		Source(itemCategoryDemand.sourcingBuilding, _typeId => Game.instance.codex.GetInfo<ItemInfo>(EntityInfo.Type.ITEM, (byte)_typeId).category == itemCategoryDemand.category, ref itemCategoryDemand.amount, null, null);
	}

	/// <summary>
	/// Finds the nearest building that can make a unit of that type for the target building (or,
	/// when it is null, for the route at targetFlag); sourceBuilding is null when none is reachable.
	/// </summary>
	public static void SourceUnit(UnitID unitTypeId, Building targetBuilding, Flag targetFlag, out Building sourceBuilding, out Flag sourceFlag)
	{
		sourceBuilding = null;
		sourceFlag = null;
		Dictionary<Flag, LandRoute> reached = Search(targetBuilding != null ? targetBuilding.flag : targetFlag);
		foreach (Flag flag in reached.Keys)
		{
			foreach (Building building in flag.ownerBuildings)
			{
				if (building != targetBuilding && building.CanCreateUnit())
				{
					sourceBuilding = building;
					sourceFlag = flag;
					return;
				}
			}
		}
	}

	/// <summary>
	/// The layers a unit walks from one flag to another over the roads, without the first flag's
	/// layer; empty when they are the same flag or not joined.
	/// </summary>
	public static List<FloorTileLayer> GetPath(Flag fromFlag, Flag toFlag)
	{
		List<FloorTileLayer> path = new List<FloorTileLayer>();
		Dictionary<Flag, LandRoute> reached = Search(toFlag);
		if (!reached.ContainsKey(fromFlag))
		{
			return path;
		}
		// Each flag's route leads one step nearer toFlag.
		for (Flag flag = fromFlag; flag != toFlag; flag = reached[flag].GetOtherFlag(flag))
		{
			path.AddRange(reached[flag].GetPathFrom(flag));
		}
		return path;
	}

	/// <summary>
	/// The route that leads from fromFlag one step nearer toFlag over the roads; null when they are
	/// the same flag or not joined.
	/// </summary>
	public static LandRoute GetNextRoute(Flag fromFlag, Flag toFlag)
	{
		Search(toFlag).TryGetValue(fromFlag, out LandRoute route);
		return route;
	}

	/// <summary>
	/// Every flag reachable from startFlag in breadth-first order, each with the route that leads
	/// back toward startFlag (null for startFlag itself); empty without a start flag.
	/// </summary>
	static Dictionary<Flag, LandRoute> Search(Flag startFlag)
	{
		Dictionary<Flag, LandRoute> reached = new Dictionary<Flag, LandRoute>();
		if (startFlag == null)
		{
			return reached;
		}
		Queue<Flag> queue = new Queue<Flag>();
		reached[startFlag] = null;
		queue.Enqueue(startFlag);
		while (queue.Count > 0)
		{
			Flag flag = queue.Dequeue();
			foreach (LandRoute route in flag.layer.roads)
			{
				Flag other = route.flag1 == flag ? route.flag2 : route.flag2 == flag ? route.flag1 : null;
				if (other != null && !reached.ContainsKey(other))
				{
					reached[other] = route;
					queue.Enqueue(other);
				}
			}
		}
		return reached;
	}

	/// <summary>
	/// Sends items of a matching type from the nearest buildings' storage (only imports when
	/// importBuildings is given; not from sites holding their costs) out at their flag toward the
	/// target until amount is 0, the target has no room or no source is left.
	/// </summary>
	static void Source(Building target, Func<ItemID, bool> isMatch, ref int amount, ItemDemand itemDemand, HashSet<Building> importBuildings)
	{
		foreach (Flag flag in Search(target.flag).Keys)
		{
			foreach (Building building in flag.ownerBuildings)
			{
				if (building == target || building.storageData == null || building.IsUnderConstruction() || (importBuildings != null && !importBuildings.Contains(building)))
				{
					continue;
				}
				foreach (ItemID itemTypeId in new List<ItemID>(building.storageData.itemCountDict.Keys))
				{
					while (amount > 0 && isMatch(itemTypeId) && building.storageData.GetCount(itemTypeId) > 0 && target.storageData.HasRoom())
					{
						Item item = building.storageData.TakeItem(itemTypeId, target.ownerData.owner);
						item.itemDemand = itemDemand;
						item.targetBuilding = target;
						amount--;
						flag.PutItem(item);
					}
				}
			}
		}
	}
}
