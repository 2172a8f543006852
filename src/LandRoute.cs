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
	/// The carrier working the route, if one has arrived.
	/// </summary>
	public Unit unit;

	public void OnCreation(Player owner)
	{
		AddDataComponent(new EntityOwnerData() { owner = owner });
	}

	/// <summary>
	/// Leaves its layers; a layer left with no road and no path loses its route type and joins.
	/// </summary>
	protected override void OnDestroy()
	{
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
		base.OnDestroy();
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
}
