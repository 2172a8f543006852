using System.Collections.Generic;

/// <summary>
/// A side in the game: a human, an AI (ai2 set), or one of the special owners (noone for
/// unowned things, mapEditor for the map editor). It keeps its buildings, units, items and unit
/// demands, what it may build, and its fog of war.
/// </summary>
public class Player : ISerialisable
{
	/// <summary>
	/// The local player.
	/// </summary>
	public static Player me;
	/// <summary>
	/// The owner of unowned things.
	/// </summary>
	public static Player noone = new Player() { gameId = 254, name = "noone" };
	/// <summary>
	/// The owner used while editing a map.
	/// </summary>
	public static Player mapEditor;

	public byte gameId;
	public string name = "";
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

	public override string ToString()
	{
		return "Player " + gameId + (name != "" ? " " + name : "") + (ai2 != null ? " (AI)" : "");
	}

	#region Techs

	/// <summary>
	/// Times each tech has been researched; a repeatable tech counts up to its repeatAmount.
	/// </summary>
	public Dictionary<TechID, int> researchedTechCountDict = new Dictionary<TechID, int>();

	public void AddResearchedTech(TechID techTypeId, Building sourceBuilding)
	{
		researchedTechCountDict.TryGetValue(techTypeId, out int count);
		TechInfo techInfo = Game.instance.codex.techInfos.Find((_tech) => _tech.typeId == techTypeId);
		if (count < System.Math.Max(1, techInfo.repeatAmount))
			researchedTechCountDict[techTypeId] = count + 1;
	}

	#endregion

	#region Buildings

	public void OnAddBuilding(Building building)
	{
		buildings.Add(building);
		if (!buildingsDict.TryGetValue(building.typeId, out List<Building> typeBuildings))
		{
			buildingsDict[building.typeId] = typeBuildings = new List<Building>();
		}
		typeBuildings.Add(building);
		buildingCountDict.TryGetValue(building.typeId, out int count);
		buildingCountDict[building.typeId] = count + 1;
		if (building.typeId == BuildingID.Headquarters && headquarters == null)
		{
			headquarters = building;
		}
		if (this == noone)
		{
			Game.instance.AddUnownedBuilding(building);
		}
	}

	public void OnRemoveBuilding(Building building)
	{
		buildings.Remove(building);
		if (buildingsDict.TryGetValue(building.typeId, out List<Building> typeBuildings))
		{
			typeBuildings.Remove(building);
		}
		if (buildingCountDict.TryGetValue(building.typeId, out int count))
		{
			buildingCountDict[building.typeId] = count - 1;
		}
		if (headquarters == building)
		{
			headquarters = null;
		}
	}

	/// <summary>
	/// Tells the local player what a newly active building still lacks: an entrance flag.
	/// </summary>
	public void CheckAdviceAndAlerts(Building building)
	{
		if (building.flag == null)
		{
			UnityEngine.Debug.Log("Advice: " + building.GetName() + " has no entrance flag");
		}
	}

	/// <summary>
	/// Clears what must not stay on a layer this player has just built on (e.g. trees under a
	/// building).
	/// </summary>
	public void CheckPriorityLayerClearance(FloorTileLayer layer)
	{
		if (layer.occupier == null && !layer.HasAnyLandRoutes())
		{
			return;
		}
		foreach (Entity entity in layer.semiHardOccupiers.ToArray())
		{
			if (entity is Flora flora)
			{
				Game.instance.DestroyFlora(flora);
			}
		}
		foreach (Entity entity in layer.softOccupiers.ToArray())
		{
			if (entity is Flora flora)
			{
				Game.instance.DestroyFlora(flora);
			}
		}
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

	/// <summary>
	/// Tells whatever follows the local player's progress (e.g. a tutorial) that a track was laid.
	/// </summary>
	public void OnAddTrack()
	{
		if (IsMe())
		{
			GameEventAggregator.Emit("meTrackCreated");
		}
	}

	/// <summary>
	/// Reassigns the entrance flag of each of this player's buildings whose entrance is on the
	/// layer or one of its joined neighbours.
	/// </summary>
	public void RecheckBuildingTransportConnectionsFromLayer(FloorTileLayer layer)
	{
		List<FloorTileLayer> layers = layer.GetNeighbours(ReusableData.GetLayerList());
		layers.Add(layer);
		foreach (Building building in buildings)
		{
			if (building.entranceLayers.Exists(layers.Contains))
			{
				building.ReassignTransportConnections();
			}
		}
		ReusableData.Release(layers);
	}

	/// <summary>
	/// Has every waiting or parked (checkTick -1) item demand of this player's buildings checked
	/// again next tick, as the transport network or the stock changed.
	/// </summary>
	public void RecheckAllItemDemands()
	{
		Game game = Game.instance;
		foreach (Building building in buildings)
		{
			foreach (ItemDemand demand in building.itemDemands)
			{
				if (demand.amount > 0 && (demand.checkTick == -1 || demand.checkTick > game.gameTick + 1))
				{
					game.UpdateItemDemand(demand);
				}
			}
		}
	}

	/// <summary>
	/// Road improvers would re-evaluate the roads near them; the codex has none.
	/// </summary>
	public void RecheckRoadImprovers()
	{
	}

	#endregion

	#region Units and items

	public void AddUnitDemand(UnitDemand unitDemand)
	{
		unitDemands.Add(unitDemand);
	}

	public void RemoveUnitDemand(UnitDemand unitDemand)
	{
		unitDemands.Remove(unitDemand);
	}

	public void OnDestroyUnit(Unit unit)
	{
		units.Remove(unit);
	}

	public void OnDestroyItem(Item item)
	{
		items.Remove(item);
	}

	/// <summary>
	/// Runs a player action scheduled with Game.MarkNextPlayerTimestamp. The game defines no
	/// player actions yet, so any action is unknown; the tick reports it as a bug.
	/// </summary>
	public void ProcessAction(int action)
	{
		throw new System.ArgumentOutOfRangeException(nameof(action), action, "No player action " + action);
	}

	#endregion

	#region Fog of war

	/// <summary>
	/// The tiles this player sees now.
	/// </summary>
	public HashSet<FloorTile> visibleTileHash = new HashSet<FloorTile>();

	/// <summary>
	/// The tiles seen so far become explored but unseen.
	/// </summary>
	public void ClearFogOfWar()
	{
		foreach (FloorTile tile in visibleTileHash)
			tile.UpdateFogOfWar(this, FloorTile.FogOfWar.INVISIBLE);
		visibleTileHash.Clear();
	}

	/// <summary>
	/// The player's territory and every tile within the fog of war distance of its buildings
	/// become visible.
	/// </summary>
	public void UpdateFogOfWar()
	{
		Game game = Game.instance;
		FloorData floorData = game.floorData;
		foreach (FloorTile tile in floorData.tiles)
		{
			if (tile.owner == this)
				SetVisible(tile);
		}
		int distance = game.codex.terrainInfo.defaultFogOfWarDistance;
		foreach (Building building in buildings)
		{
			FloorIntVector2 center = building.occupierData.mainBaseLayer.coord;
			for (int x = center.x - distance; x <= center.x + distance; x++)
			{
				for (int y = center.y - distance; y <= center.y + distance; y++)
				{
					FloorTile tile = floorData.GetFloorTile(new FloorIntVector2(x, y));
					if (tile != null && FloorIntVector2.Distance(center, tile.coord) <= distance)
						SetVisible(tile);
				}
			}
		}
	}

	void SetVisible(FloorTile tile)
	{
		tile.UpdateFogOfWar(this, FloorTile.FogOfWar.VISIBLE);
		visibleTileHash.Add(tile);
	}

	/// <summary>
	/// Where the renderer redraws the local player's fog.
	/// </summary>
	public void PostUpdateFogOfWar()
	{
		if (IsMe())
			UnityEngine.Debug.Log("#FOG# PostUpdateFogOfWar - visible tiles: " + visibleTileHash.Count);
	}

	#endregion

	#region Serialisation

	public int ppHeadquartersUId = -1;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(gameId, buffer, offset);
		offset = DataEncoder.Encode(name, buffer, offset);
		offset = DataEncoder.Encode(gameplayState, buffer, offset);
		offset = DataEncoder.Encode(ai2 != null, buffer, offset);
		offset = DataEncoder.EncodeHash(buildingAvailabilityHash, buffer, offset);
		offset = DataEncoder.EncodeDict(buildingCountLimitDict, buffer, offset);
		offset = DataEncoder.EncodeDict(researchedTechCountDict, buffer, offset);
		offset = DataEncoder.Encode(headquarters != null ? headquarters.uid : -1, buffer, offset);
		offset = DataEncoder.Encode(proximityBoostMultipler, buffer, offset);
		offset = DataEncoder.EncodeList(new List<FloorIntVector2>(availableMilitaryCoordHash), buffer, offset);
		offset = DataEncoder.EncodeList(new List<FloorIntVector2>(bannedMilitaryCoordBuildingUIdDict.Keys), buffer, offset);
		return DataEncoder.Encode(new List<int>(bannedMilitaryCoordBuildingUIdDict.Values), buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out gameId, buffer, offset);
		offset = DataEncoder.Decode(out name, buffer, offset);
		offset = DataEncoder.Decode(out gameplayState, buffer, offset);
		offset = DataEncoder.Decode(out bool isAI, buffer, offset);
		ai2 = isAI ? new AI2() : null;
		offset = DataEncoder.DecodeHash(out buildingAvailabilityHash, buffer, offset);
		offset = DataEncoder.DecodeDict(out buildingCountLimitDict, buffer, offset);
		offset = DataEncoder.DecodeDict(out researchedTechCountDict, buffer, offset);
		offset = DataEncoder.Decode(out ppHeadquartersUId, buffer, offset);
		offset = DataEncoder.Decode(out proximityBoostMultipler, buffer, offset);
		offset = DataEncoder.DecodeList(out List<FloorIntVector2> militaryCoords, buffer, offset);
		availableMilitaryCoordHash = new HashSet<FloorIntVector2>(militaryCoords);
		offset = DataEncoder.DecodeList(out List<FloorIntVector2> bannedCoords, buffer, offset);
		offset = DataEncoder.Decode(out List<int> bannedUIds, buffer, offset);
		for (int i = 0; i < bannedCoords.Count; i++)
			bannedMilitaryCoordBuildingUIdDict[bannedCoords[i]] = bannedUIds[i];
		return offset;
	}

	#endregion
}
