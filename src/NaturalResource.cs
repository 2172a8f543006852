using System.Collections.Generic;

/// <summary>
/// A deposit that fills one land layer and makes it impassable.
/// </summary>
public class NaturalResource : Entity
{
	public NaturalResourceID typeId
	{
		get { return (NaturalResourceID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(FloorTileLayer layer)
	{
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(layer, new List<FloorTileLayer>(), FloorIntVector2.DEFAULT_ROTATION, FloorTileLayer.OccupierType.HARD);
	}

	/// <summary>
	/// The layer Game.CreateNaturalResource made impassable can be crossed again.
	/// </summary>
	protected override void OnDestroy()
	{
		occupierData.mainBaseLayer.SetIsPassable(true);
		base.OnDestroy();
	}
}
