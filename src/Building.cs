using System.Collections.Generic;

/// <summary>
/// A player's building. Its footprint and entrances come from its BuildingInfo; what it does
/// (constructing, producing, making units, holding structures...) is in its data components.
/// </summary>
public class Building : Entity
{
	public enum State
	{
		UNDER_CONSTRUCTION,
		UNDER_FREE_CONSTRUCTION,
		ACTIVE,
		/// <summary>
		/// Requested at creation: becomes active at once.
		/// </summary>
		AUTO_ACTIVATE,
		/// <summary>
		/// Requested at creation: replaces a matched building of the same type.
		/// </summary>
		AUTO_UPGRADED,
		/// <summary>
		/// The local player's headquarters while its introduction plays.
		/// </summary>
		HEADQUARTERS_INTRO,
	}

	public BuildingID typeId
	{
		get { return (BuildingID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public Age age;
	public State state;
	public bool isFlipped;
	/// <summary>
	/// The flag at the building's entrance, where its units and items come and go.
	/// </summary>
	public Flag flag;

	/// <summary>
	/// Unit demands this building is the source of.
	/// </summary>
	public List<UnitDemand> unitDemands = new List<UnitDemand>();
	/// <summary>
	/// Item demands this building is the source of, waiting, parked (checkTick -1) or met.
	/// </summary>
	public List<ItemDemand> itemDemands = new List<ItemDemand>();

	public BuildingActiveNeedsData activeNeedsData;
	public BuildingBotCreationData botCreationData;
	public BuildingProductionData productionData;
	public BuildingStructuresData structuresData;
	public BuildingTrainStationData trainStationData;
	public BuildingTemporaryStorageData temporaryStorageData;
	public EntityStorageData incomingStorageData;

	/// <summary>
	/// Sets the building up on its layers; baseLayer is the base origin, additionalBaseLayers every
	/// layer it occupies, entranceLayers where its paths start.
	/// </summary>
	public void OnCustomCreation(Player owner, Age age, State initialState, FloorIntVector2 rotation, FloorTileLayer baseLayer, FloorIntVector2 baseCoord, List<FloorTileLayer> additionalBaseLayers,
		List<FloorTileLayer> entranceLayers, bool isFlipped, List<Flag> createdFlags, bool isConstructionPaused)
	{
		this.age = age;
		state = initialState;
		this.isFlipped = isFlipped;
		this.entranceLayers = entranceLayers;
		AddDataComponent(new EntityOwnerData() { owner = owner });
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(baseLayer, additionalBaseLayers, rotation, FloorTileLayer.OccupierType.HARD);
		AddDataComponent(new EntityStorageData());
		storageData.onAddItem += OnStorageAddItem;
		// The headquarters makes every unit and starts with the codex's stock.
		if(typeId == BuildingID.Headquarters)
		{
			AddDataComponent(new BuildingBotCreationData());
			foreach(ItemAmount itemAmount in Game.instance.codex.globalInfo.headquartersStartItems)
			{
				storageData.AddCount(itemAmount.itemTypeId, itemAmount.amount);
			}
		}

		BuildingInfo buildingInfo = GetInfo<BuildingInfo>();
		BuildingStructuresDataInfo structuresInfo = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(age, EntityDataComponent.TypeID.Building_Structures);
		if(structuresInfo != null)
		{
			AddDataComponent(new BuildingStructuresData() { maxStructuresPlaced = structuresInfo.maxStructuresPlaced });
		}
		if(buildingInfo.workerCount > 0)
		{
			AddDataComponent(new BuildingProductionData());
		}
		if(buildingInfo.GetCompInfo<BuildingTrainStationDataInfo>(EntityDataComponent.TypeID.Building_Train_Station) != null)
		{
			AddDataComponent(new BuildingTrainStationData());
		}
		if(createdFlags != null && createdFlags.Count > 0)
		{
			flag = createdFlags[0];
			flag.ownerBuildings.Add(this);
		}
		else
		{
			ReassignTransportConnections();
		}
	}

	/// <summary>
	/// Where the building's entrance paths start, as CreateBuilding resolved them.
	/// </summary>
	public List<FloorTileLayer> entranceLayers = new List<FloorTileLayer>();

	/// <summary>
	/// Runs once the building and its additional structures exist: a building asked to activate at
	/// creation becomes active.
	/// </summary>
	public void OnPostCreation()
	{
		if(state == State.AUTO_ACTIVATE || state == State.AUTO_UPGRADED)
		{
			SetState(State.ACTIVE);
		}
		// A construction site asks for its costs; a built one for its workers.
		if(state == State.UNDER_CONSTRUCTION)
		{
			foreach(ItemAmount cost in GetInfo<BuildingInfo>().GetAgeCompInfo<BuildingConstructionDataInfo>(age).costs)
			{
				itemDemands.Add(new ItemDemand() { itemTypeId = cost.itemTypeId, amount = cost.amount, sourcingBuilding = this });
				Game.instance.MarkItemDemand(itemDemands[itemDemands.Count - 1], Game.instance.gameTick + 1);
			}
		}
		else if(!IsUnderConstruction())
		{
			DemandWorkers();
		}
	}

	void DemandWorkers()
	{
		for(int i = 0; i < GetInfo<BuildingInfo>().workerCount; i++)
		{
			Game.instance.DemandUnit(UnitID.WORKER, this, ownerData.owner, i);
		}
	}

	/// <summary>
	/// A construction site whose storage holds all its costs uses them up and becomes active.
	/// </summary>
	void OnStorageAddItem(EntityStorageData storage, Item item)
	{
		if(state != State.UNDER_CONSTRUCTION)
		{
			return;
		}
		List<ItemAmount> costs = GetInfo<BuildingInfo>().GetAgeCompInfo<BuildingConstructionDataInfo>(age).costs;
		if(!costs.TrueForAll(_cost => storage.GetCount(_cost.itemTypeId) >= _cost.amount))
		{
			return;
		}
		foreach(ItemAmount cost in costs)
		{
			for(int i = 0; i < cost.amount; i++)
			{
				Game.instance.ConsumeItem(ownerData.owner, storage.items.Find(_item => _item.typeId == cost.itemTypeId));
			}
		}
		SetState(State.ACTIVE);
		UnityEngine.Debug.Log(GetName() + " #" + uid + " built from its delivered costs, tick " + Game.instance.gameTick);
		DemandWorkers();
	}

	public void SetState(State newState)
	{
		state = newState;
		AddEvent(EntityEvent.Type.StateChange);
	}

	public bool IsUnderConstruction()
	{
		return state == State.UNDER_CONSTRUCTION || state == State.UNDER_FREE_CONSTRUCTION;
	}

	/// <summary>
	/// Whether the building can make a unit itself for one of its demands.
	/// </summary>
	public bool CanCreateUnit()
	{
		return botCreationData != null;
	}

	public void CreateAndDeployUnit(UnitDemand unitDemand, Flag sourceFlag)
	{
		botCreationData.CreateAndDeployUnit(unitDemand, sourceFlag);
	}

	/// <summary>
	/// Gives work to idle worker units, e.g. when a field has grown: each idle worker of the
	/// building harvests a grown field no one is assigned to.
	/// </summary>
	public void CheckForIdleWorkerUnits()
	{
		if(structuresData == null)
		{
			return;
		}
		foreach(Unit unit in ownerData.owner.units)
		{
			if(unit.workBuilding != this || unit.workStructure != null)
			{
				continue;
			}
			TreeField field = (TreeField)structuresData.structures.Find(_structure => _structure is TreeField _field && _field.IsFullyGrown() && _field.assignedUnit == null);
			if(field == null)
			{
				return;
			}
			unit.StartHarvest(field);
		}
	}

	public void AddUnitDemand(UnitDemand unitDemand)
	{
		unitDemands.Add(unitDemand);
	}

	public void RemoveUnitDemand(UnitDemand unitDemand)
	{
		unitDemands.Remove(unitDemand);
	}

	/// <summary>
	/// Recomputes which flags and roads the building is connected through; on gaining a flag its
	/// parked unit demands are checked again next tick.
	/// </summary>
	public void ReassignTransportConnections()
	{
		Flag newFlag = null;
		foreach(FloorTileLayer layer in entranceLayers)
		{
			if(layer.flag != null && layer.flag.uid > 0)
			{
				newFlag = layer.flag;
				break;
			}
		}
		if(newFlag == flag)
		{
			return;
		}
		flag?.ownerBuildings.Remove(this);
		flag = newFlag;
		flag?.ownerBuildings.Add(this);
		foreach(UnitDemand unitDemand in unitDemands)
		{
			if(flag != null && unitDemand.checkTick == -1)
			{
				Game.instance.MarkUnitDemand(unitDemand, Game.instance.gameTick + 1);
			}
		}
	}

	/// <summary>
	/// Leaves its flag, drops its unit and item demands, the items on their way to it and the
	/// entrance paths on its own tiles (where no road runs), and leaves its structures: those that
	/// go with the building are destroyed, the others (fields) stay behind unowned.
	/// </summary>
	protected override void OnDestroy()
	{
		flag?.ownerBuildings.Remove(this);
		foreach(UnitDemand unitDemand in unitDemands.ToArray())
		{
			Game.instance.RemoveUnitDemand(unitDemand, true);
		}
		foreach(ItemDemand itemDemand in itemDemands)
		{
			Game.instance.RemoveItemDemand(itemDemand);
		}
		foreach(Item item in ownerData.owner.items.ToArray())
		{
			if(item.targetBuilding == this && item.currentStorage != storageData)
			{
				Game.instance.DestroyUnroutableItem(ownerData.owner, item, this, item.currentStorage?.entity, false);
			}
		}
		foreach(FloorTileLayer layer in new List<FloorTileLayer>(occupierData.additionalBaseLayers) { occupierData.mainBaseLayer })
		{
			if(layer.landRouteTypeId.IsPath() && layer.roads.Count == 0)
			{
				layer.landRouteTypeId = LandRouteID._None;
				layer.pathDirectionHash = null;
				layer.RefreshLandRoute();
			}
		}
		if(structuresData != null)
		{
			foreach(Structure structure in structuresData.structures.ToArray())
			{
				if(structure.ShouldDestroyOnLose())
				{
					Game.instance.DestroyStructure(structure);
				}
				else
				{
					structure.OnLose();
				}
			}
		}
		base.OnDestroy();
	}

	public override string ToString()
	{
		return ReusableData.FormatString("{0}[#{1}] {2} at {3}, flag {4}, heights {5}", typeId, uid, state, occupierData?.mainBaseLayer?.coord, flag != null ? flag.layer.coord.ToString() : "-",
			occupierData != null ? occupierData.additionalBaseLayers.ConvertAll(_layer => _layer.avgUpperHeight).PrintList() : "-");
	}

#region Overrides
	protected override void AssignDataComponent(EntityDataComponent dataComp)
	{
		base.AssignDataComponent(dataComp);

		switch(dataComp.typeId)
		{
			case EntityDataComponent.TypeID.Building_Active_Needs:
				activeNeedsData = (BuildingActiveNeedsData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Bot_Creation:
				botCreationData = (BuildingBotCreationData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Production:
				productionData = (BuildingProductionData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Structures:
				structuresData = (BuildingStructuresData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Train_Station:
				trainStationData = (BuildingTrainStationData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Temporary_Storage:
				temporaryStorageData = (BuildingTemporaryStorageData)dataComp;
				break;
			case EntityDataComponent.TypeID.Incoming_Storage:
				incomingStorageData = (EntityStorageData)dataComp;
				break;
		}
	}

	int ppFlagUId;

	/// <summary>
	/// Also writes the building's item demands.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(age, buffer, offset);
		offset = DataEncoder.Encode(state, buffer, offset);
		offset = DataEncoder.Encode(isFlipped, buffer, offset);
		offset = DataEncoder.EncodeEntity(flag, buffer, offset);
		offset = DataEncoder.EncodeList(entranceLayers.ConvertAll(_layer => _layer.GetRef()), buffer, offset);
		offset = DataEncoder.EncodeList(itemDemands, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out age, buffer, offset);
		offset = DataEncoder.Decode(out state, buffer, offset);
		offset = DataEncoder.Decode(out isFlipped, buffer, offset);
		offset = DataEncoder.Decode(out ppFlagUId, buffer, offset);
		offset = DataEncoder.DecodeList(out List<FloorTileLayerRef> entranceRefs, buffer, offset);
		entranceLayers = entranceRefs.ConvertAll(_ref => _ref.GetLayer());
		offset = DataEncoder.DecodeList(out itemDemands, buffer, offset);
		itemDemands.ForEach(_demand => _demand.sourcingBuilding = this);
		offset = base.Deserialise(buffer, offset);
		storageData.onAddItem += OnStorageAddItem;
		return offset;
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		flag = Game.instance.GetEntityByUId<Flag>(ppFlagUId);
	}

	/// <summary>
	/// First of the three load passes (before boats, tracks and trains are linked).
	/// </summary>
	public void OnPostDeserialise0()
	{
		ownerData.owner.OnAddBuilding(this);
	}

	/// <summary>
	/// Last load pass, after the players are linked: item demands waiting for a check go back into
	/// the timetable.
	/// </summary>
	public void OnPostDeserialise2()
	{
		foreach (ItemDemand itemDemand in itemDemands)
		{
			if (itemDemand.checkTick > -1 && itemDemand.amount > 0)
				Game.instance.MarkItemDemand(itemDemand, itemDemand.checkTick);
		}
	}
#endregion
}
