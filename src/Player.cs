using System.Collections.Generic;

/// <summary>
/// A side in the game: a human, an AI (ai2 set), or one of the special owners (noone for
/// unowned things, mapEditor for the map editor). It keeps its buildings, units, items and unit
/// demands, what it may build, and its fog of war.
/// </summary>
public class Player
{
	/// <summary>
	/// The local player.
	/// </summary>
	public static Player me;
	/// <summary>
	/// The owner of unowned things.
	/// </summary>
	public static Player noone;
	/// <summary>
	/// The owner used while editing a map.
	/// </summary>
	public static Player mapEditor;

	public byte gameId;
	public GameplayState gameplayState = GameplayState.NORMAL_PLAY;
	/// <summary>
	/// The AI playing this player; null for humans.
	/// </summary>
	public AI2 ai2;

	public HashSet<BuildingID> buildingAvailabilityHash = new HashSet<BuildingID>();
	public Dictionary<BuildingID, int> buildingCountDict = new Dictionary<BuildingID, int>();
	public Dictionary<BuildingID, int> buildingCountLimitDict = new Dictionary<BuildingID, int>();
	public List<Building> buildings = new List<Building>();
	public Dictionary<BuildingID, List<Building>> buildingsDict = new Dictionary<BuildingID, List<Building>>();
	public List<Unit> units = new List<Unit>();
	public List<Item> items = new List<Item>();
	public List<UnitDemand> unitDemands = new List<UnitDemand>();
	public Building headquarters;
	/// <summary>
	/// Multiplies the boost of proximity boost buildings (monuments); 1 is no change.
	/// </summary>
	public float proximityBoostMultipler = 1f;
	/// <summary>
	/// Target coords an attacking military building may use; when empty, any coord not banned is
	/// allowed.
	/// </summary>
	public HashSet<FloorIntVector2> availableMilitaryCoordHash = new HashSet<FloorIntVector2>();
	/// <summary>
	/// Target coords banned for military buildings, with the uid of the building that bans each.
	/// </summary>
	public Dictionary<FloorIntVector2, int> bannedMilitaryCoordBuildingUIdDict = new Dictionary<FloorIntVector2, int>();

	public bool IsMe()
	{
		return this == me;
	}

	#region Techs

	public void AddResearchedTech(TechID techTypeId, Building sourceBuilding)
	{
		throw new System.NotImplementedException("issue 3");
	}

	#endregion

	#region Buildings

	public void OnAddBuilding(Building building)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void OnRemoveBuilding(Building building)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void CheckAdviceAndAlerts(Building building)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Clears what must not stay on a layer this player has just built on (e.g. trees under a
	/// building).
	/// </summary>
	public void CheckPriorityLayerClearance(FloorTileLayer layer)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Adds to result every building of this player that gives a proximity boost.
	/// </summary>
	public void GetProximityBoostBuildings(List<Building> result)
	{
		foreach (Building building in buildings)
		{
			if (building.GetDataComponent<BuildingProximityBoostData>(EntityDataComponent.TypeID.Building_Proximity_Boost) != null)
			{
				result.Add(building);
			}
		}
	}

	#endregion

	#region Transport

	public void OnAddTrack()
	{
		throw new System.NotImplementedException("issue 5");
	}

	public void RecheckBuildingTransportConnectionsFromLayer(FloorTileLayer layer)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void RecheckAllItemDemands()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void RecheckRoadImprovers()
	{
		throw new System.NotImplementedException("issue 4");
	}

	#endregion

	#region Units and items

	public void AddUnitDemand(UnitDemand unitDemand)
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void RemoveUnitDemand(UnitDemand unitDemand)
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void OnDestroyUnit(Unit unit)
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void OnDestroyItem(Item item)
	{
		throw new System.NotImplementedException("issue 6");
	}

	/// <summary>
	/// Runs a player action scheduled with Game.MarkNextPlayerTimestamp.
	/// </summary>
	public void ProcessAction(int action)
	{
		throw new System.NotImplementedException("issue 6");
	}

	#endregion

	#region Fog of war

	public void ClearFogOfWar()
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void UpdateFogOfWar()
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void PostUpdateFogOfWar()
	{
		throw new System.NotImplementedException("issue 3");
	}

	#endregion
}
