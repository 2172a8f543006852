using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bot: a carrier working a land route or a worker of a building. It walks its path one tile
/// per ticksPerTile ticks (UNIT_MOVE timestamps) and takes up its demand's work on arrival; a
/// carrier then carries items (in its storage) between its route's flags.
/// </summary>
public class Unit : Entity
{
	public enum SubState
	{
		NONE,
		WORKER_PROCESSING_FARM_HARVESTING,
	}

	public UnitID typeId
	{
		get { return (UnitID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public FloorTileLayer layer;
	public FloorIntVector2 rotation;
	public int buildingUnitId = -1;
	public SubState subState;
	/// <summary>
	/// The demand the unit was made for, until it is unset.
	/// </summary>
	public UnitDemand sourceDemand;
	public LandRoute landRoute;
	/// <summary>
	/// The building the unit works for, once it has arrived there.
	/// </summary>
	public Building workBuilding;
	public TreeField workStructure;
	public Entity parentEntity;
	public List<FloorTileLayer> path = new List<FloorTileLayer>();
	public bool isRecycling;
	int processTick = -1;
	int moveTick = -1;

	/// <summary>
	/// Places the unit on layer facing rotation; buildingUnitId is its slot in the building that
	/// demanded it (-1 for none).
	/// </summary>
	public void OnCreation(Player owner, FloorTileLayer layer, FloorIntVector2 rotation, int buildingUnitId)
	{
		this.layer = layer;
		this.rotation = rotation;
		this.buildingUnitId = buildingUnitId;
		AddDataComponent(new EntityOwnerData() { owner = owner });
		CreateTimestampData();
		AddDataComponent(new EntityStorageData());
		owner.units.Add(this);
	}

	/// <summary>
	/// Walks the layers in order, then arrives; an empty path arrives at once.
	/// </summary>
	public void MoveTo(List<FloorTileLayer> newPath)
	{
		if (moveTick > -1)
		{
			Game.instance.RemoveNextTimestamp(this, moveTick, (int)TimestampAction.UNIT_MOVE);
			moveTick = -1;
		}
		path = newPath;
		if (path.Count == 0)
		{
			OnArrive();
			return;
		}
		moveTick = timestampData.MarkNextTimestamp((int)TimestampAction.UNIT_MOVE, GetInfo<UnitInfo>().ticksPerTile);
	}

	public override bool ProcessAction(int action)
	{
		switch ((TimestampAction)action)
		{
			case TimestampAction.UNIT_MOVE:
				moveTick = -1;
				rotation = path[0].coord - layer.coord;
				layer = path[0];
				path.RemoveAt(0);
				AddEvent(EntityEvent.Type.PositionUpdated);
				if (path.Count > 0)
				{
					moveTick = timestampData.MarkNextTimestamp(action, GetInfo<UnitInfo>().ticksPerTile);
				}
				else
				{
					OnArrive();
				}
				return true;
			case TimestampAction.UNIT_COMPLETE_PROCESS:
				CompleteProcess();
				return true;
		}
		return false;
	}

	/// <summary>
	/// At the end of its path a carrier takes up its route and a worker joins its building; a
	/// carrier at work puts down at the flag what it carried and looks for more.
	/// </summary>
	void OnArrive()
	{
		if (isRecycling)
		{
			Game.instance.DestroyUnit(this);
			return;
		}
		if (sourceDemand == null)
		{
			foreach (Item item in storageData.items.ToArray())
			{
				storageData.RemoveItem(item);
				layer.flag.PutItem(item);
			}
			CheckForWork();
			return;
		}
		if (sourceDemand.sourcingEntity is LandRoute route)
		{
			UnsetSourceDemand();
			Debug.Log(GetName() + " #" + uid + " took up route #" + route.uid + " at " + layer.coord + ", tick " + Game.instance.gameTick);
			CheckForWork();
		}
		else if (sourceDemand.sourcingEntity is Building building)
		{
			workBuilding = building;
			Debug.Log(GetName() + " #" + uid + " joined " + building.GetName() + " #" + building.uid + ", tick " + Game.instance.gameTick);
			building.CheckForIdleWorkerUnits();
		}
	}

	/// <summary>
	/// A carrier standing at an end of its route takes an item waiting there for the route and
	/// carries it to the other end, or walks there empty when an item waits at that end.
	/// </summary>
	public void CheckForWork()
	{
		if (landRoute == null || sourceDemand != null || moveTick > -1)
		{
			return;
		}
		Flag flag = layer == landRoute.flag1.layer ? landRoute.flag1 : landRoute.flag2;
		Item item = flag.storageData.items.Find(_item => _item.nextLandRoute == landRoute);
		if (item != null)
		{
			flag.storageData.RemoveItem(item);
			item.nextLandRoute = null;
			storageData.AddItem(item);
		}
		else if (!landRoute.GetOtherFlag(flag).storageData.items.Exists(_item => _item.nextLandRoute == landRoute))
		{
			return;
		}
		MoveTo(landRoute.GetPathFrom(flag));
	}

	/// <summary>
	/// Starts harvesting a grown field of its building.
	/// </summary>
	public void StartHarvest(TreeField field)
	{
		field.AssignUnit(this);
		workStructure = field;
		subState = field.StartUnitProcessAction();
		processTick = timestampData.MarkNextTimestamp((int)TimestampAction.UNIT_COMPLETE_PROCESS, GetInfo<UnitInfo>().processTicks);
	}

	/// <summary>
	/// A finished harvest puts one wood into the building's storage, where waiting demands may now
	/// find it; the worker then looks for more work.
	/// </summary>
	void CompleteProcess()
	{
		TreeField field = workStructure;
		workStructure = null;
		subState = SubState.NONE;
		processTick = -1;
		if (field.CompleteHarvest(this))
		{
			Debug.Log(GetName() + " #" + uid + " harvested " + field.GetName() + " #" + field.uid + ", tick " + Game.instance.gameTick);
			workBuilding.storageData.AddItem(Game.instance.CreateItem(ItemID.Wood, ownerData.owner, workBuilding, this));
			ownerData.owner.RecheckAllItemDemands();
		}
		workBuilding.CheckForIdleWorkerUnits();
	}

	/// <summary>
	/// Makes the unit ride in another entity (e.g. a boat).
	/// </summary>
	public void SetParentEntity(Entity parentEntity)
	{
		this.parentEntity = parentEntity;
	}

	public void CancelProduction()
	{
		if (processTick > -1)
		{
			Game.instance.RemoveNextTimestamp(this, processTick, (int)TimestampAction.UNIT_COMPLETE_PROCESS);
		}
		workStructure?.UnassignUnit();
		workStructure = null;
		subState = SubState.NONE;
		processTick = -1;
	}

	public void UnsetSourceDemand()
	{
		sourceDemand = null;
	}

	/// <summary>
	/// The unit forgets its route; the route keeps its unit link until it is gone.
	/// </summary>
	public void UnsetLandRoute()
	{
		landRoute = null;
	}

	/// <summary>
	/// Sends the unit back to be recycled; isImmediate skips the walk back. Otherwise it walks from
	/// the flag it stands on to the nearest building that makes units, or goes at once if none is
	/// reachable.
	/// </summary>
	public void RecycleToPrinter(bool isImmediate)
	{
		CancelProduction();
		if (!isImmediate && layer.flag != null)
		{
			RoutePathfinder.SourceUnit(typeId, null, layer.flag, out Building printer, out Flag printerFlag);
			if (printer != null)
			{
				isRecycling = true;
				MoveTo(RoutePathfinder.GetPath(layer.flag, printerFlag));
				return;
			}
		}
		Game.instance.DestroyUnit(this);
	}

	/// <summary>
	/// Drops its pending steps, its work and its route.
	/// </summary>
	protected override void OnDestroy()
	{
		if (moveTick > -1)
		{
			Game.instance.RemoveNextTimestamp(this, moveTick, (int)TimestampAction.UNIT_MOVE);
		}
		CancelProduction();
		if (landRoute != null && landRoute.unit == this)
		{
			landRoute.unit = null;
		}
		base.OnDestroy();
	}

	int ppLandRouteUId, ppWorkBuildingUId, ppWorkStructureUId, ppParentEntityUId;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(layer.GetRef(), buffer, offset);
		offset = DataEncoder.EncodeObj(rotation, buffer, offset);
		offset = DataEncoder.Encode(buildingUnitId, buffer, offset);
		offset = DataEncoder.Encode(subState, buffer, offset);
		offset = DataEncoder.EncodeObj(sourceDemand, buffer, offset);
		offset = DataEncoder.EncodeEntity(landRoute, buffer, offset);
		offset = DataEncoder.EncodeEntity(workBuilding, buffer, offset);
		offset = DataEncoder.EncodeEntity(workStructure, buffer, offset);
		offset = DataEncoder.EncodeEntity(parentEntity, buffer, offset);
		offset = DataEncoder.EncodeList(path.ConvertAll(_layer => _layer.GetRef()), buffer, offset);
		offset = DataEncoder.Encode(isRecycling, buffer, offset);
		offset = DataEncoder.Encode(processTick, buffer, offset);
		offset = DataEncoder.Encode(moveTick, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out FloorTileLayerRef layerRef, buffer, offset);
		layer = layerRef.GetLayer();
		offset = DataEncoder.DecodeObj(out rotation, buffer, offset);
		offset = DataEncoder.Decode(out buildingUnitId, buffer, offset);
		offset = DataEncoder.Decode(out subState, buffer, offset);
		offset = DataEncoder.DecodeObj(out sourceDemand, buffer, offset);
		offset = DataEncoder.Decode(out ppLandRouteUId, buffer, offset);
		offset = DataEncoder.Decode(out ppWorkBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out ppWorkStructureUId, buffer, offset);
		offset = DataEncoder.Decode(out ppParentEntityUId, buffer, offset);
		offset = DataEncoder.DecodeList(out List<FloorTileLayerRef> pathRefs, buffer, offset);
		path = pathRefs.ConvertAll(_ref => _ref.GetLayer());
		offset = DataEncoder.Decode(out isRecycling, buffer, offset);
		offset = DataEncoder.Decode(out processTick, buffer, offset);
		offset = DataEncoder.Decode(out moveTick, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	/// <summary>
	/// Rejoins its owner's units and links what it works for.
	/// </summary>
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		Game game = Game.instance;
		sourceDemand?.OnPostDeserialise();
		landRoute = game.GetEntityByUId<LandRoute>(ppLandRouteUId);
		workBuilding = game.GetEntityByUId<Building>(ppWorkBuildingUId);
		workStructure = game.GetEntityByUId<TreeField>(ppWorkStructureUId);
		parentEntity = game.GetEntityByUId<Entity>(ppParentEntityUId);
		ownerData.owner.units.Add(this);
	}
}
