using System.Collections.Generic;

/// <summary>
/// A road or path between two flags, over its layers in order; a carrier unit works it.
/// </summary>
public class LandRoute : Entity
{
	public List<FloorTileLayer> layers = new List<FloorTileLayer>();
	public Flag flag1;
	public Flag flag2;
	/// <summary>
	/// The carrier working the route, from when it is sent toward the route.
	/// </summary>
	public Unit unit;

	public void OnCreation(Player owner)
	{
		AddDataComponent(new EntityOwnerData() { owner = owner });
	}

	/// <summary>
	/// Leaves its layers; a layer left with no road and no path loses its route type and joins.
	/// The item its carrier holds is lost and asked for again, and the items waiting at its flags
	/// look for another way.
	/// </summary>
	protected override void OnDestroy()
	{
		if(unit != null)
		{
			foreach(Item item in unit.storageData.items.ToArray())
			{
				Game.instance.DestroyUnroutableItem(item.ownerData.owner, item, item.targetBuilding, unit);
			}
		}
		foreach(FloorTileLayer layer in layers)
		{
			layer.roads.Remove(this);
			if(layer.roads.Count == 0)
			{
				layer.landRouteTypeId = LandRouteID._None;
				layer.pathDirectionHash = null;
			}
		}
		foreach(FloorTileLayer layer in layers)
		{
			layer.RefreshLandRoute();
		}
		flag1?.RefreshAllItemRoutes();
		flag2?.RefreshAllItemRoutes();
		base.OnDestroy();
	}

	public Flag GetOtherFlag(Flag flag)
	{
		return flag == flag1 ? flag2 : flag1;
	}

	/// <summary>
	/// The layers walked from one end flag to the other, without fromFlag's layer.
	/// </summary>
	public List<FloorTileLayer> GetPathFrom(Flag fromFlag)
	{
		List<FloorTileLayer> path = new List<FloorTileLayer>(layers);
		if(fromFlag != flag1)
		{
			path.Reverse();
		}
		path.RemoveAt(0);
		return path;
	}

	public void AddLayer(FloorTileLayer layer)
	{
		layers.Add(layer);
	}

	public void SetFlags(Flag flag1, Flag flag2)
	{
		this.flag1 = flag1;
		this.flag2 = flag2;
	}

	int ppFlag1UId, ppFlag2UId, ppUnitUId;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(layers.ConvertAll(_layer => _layer.GetRef()), buffer, offset);
		offset = DataEncoder.EncodeEntity(flag1, buffer, offset);
		offset = DataEncoder.EncodeEntity(flag2, buffer, offset);
		offset = DataEncoder.EncodeEntity(unit, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out List<FloorTileLayerRef> layerRefs, buffer, offset);
		layers = layerRefs.ConvertAll(_ref => _ref.GetLayer());
		offset = DataEncoder.Decode(out ppFlag1UId, buffer, offset);
		offset = DataEncoder.Decode(out ppFlag2UId, buffer, offset);
		offset = DataEncoder.Decode(out ppUnitUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		flag1 = Game.instance.GetEntityByUId<Flag>(ppFlag1UId);
		flag2 = Game.instance.GetEntityByUId<Flag>(ppFlag2UId);
		unit = Game.instance.GetEntityByUId<Unit>(ppUnitUId);
	}
}
