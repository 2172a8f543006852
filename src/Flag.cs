using System.Collections.Generic;

/// <summary>
/// A flag on a layer: the end of land routes, where carriers hand items on and where buildings
/// connect to the road network.
/// </summary>
public class Flag : Entity
{
	public enum State
	{
		ACTIVE,
		/// <summary>
		/// A dummy flag shown while a road is being drawn.
		/// </summary>
		PLACEHOLDER,
	}

	public State state;
	public FloorTileLayer layer;
	/// <summary>
	/// The buildings whose entrance is at this flag.
	/// </summary>
	public List<Building> ownerBuildings = new List<Building>();

	public void OnCreation(Player owner, FloorTileLayer layer)
	{
		this.layer = layer;
		layer.flag = this;
		AddDataComponent(new EntityOwnerData() { owner = owner });
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(layer, new List<FloorTileLayer>(), FloorIntVector2.DEFAULT_ROTATION, FloorTileLayer.OccupierType.HARD);
		AddDataComponent(new EntityStorageData());
	}

	protected override void OnDestroy()
	{
		if(layer.flag == this)
		{
			layer.flag = null;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Takes an item put down here: into its target building when this is the target's flag, else
	/// into the flag's storage to wait for its next route.
	/// </summary>
	public void PutItem(Item item)
	{
		if(item.targetBuilding.flag == this)
		{
			item.targetBuilding.storageData.AddItem(item);
			return;
		}
		storageData.AddItem(item);
		RouteItem(item);
	}

	/// <summary>
	/// Recomputes the routes of the items waiting at this flag.
	/// </summary>
	public void RefreshAllItemRoutes()
	{
		foreach(Item item in storageData.items.ToArray())
		{
			RouteItem(item);
		}
	}

	/// <summary>
	/// Gives the item the route one step nearer its target and calls that route's carrier; an item
	/// with no way left to its target is destroyed and asked for again.
	/// </summary>
	void RouteItem(Item item)
	{
		item.nextLandRoute = RoutePathfinder.GetNextRoute(this, item.targetBuilding.flag);
		if(item.nextLandRoute == null)
		{
			Game.instance.DestroyUnroutableItem(item.ownerData.owner, item, item.targetBuilding, this);
			return;
		}
		item.nextLandRoute.unit?.CheckForWork();
	}

	int[] ppOwnerBuildingUIds;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(state, buffer, offset);
		offset = DataEncoder.EncodeObj(layer.GetRef(), buffer, offset);
		offset = DataEncoder.EncodeEntities(ownerBuildings, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out state, buffer, offset);
		offset = DataEncoder.DecodeObj(out FloorTileLayerRef layerRef, buffer, offset);
		layer = layerRef.GetLayer();
		offset = DataEncoder.DecodeEntities(out ppOwnerBuildingUIds, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		ownerBuildings = Game.instance.GetEntitiesByUIds<Building>(ppOwnerBuildingUIds);
	}
}
