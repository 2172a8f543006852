/*
 * Ice is an entity whose type is kept as a byte; when it is created, it occupies the one given
 * layer as HARD, with no extra layers.
 */
using System.Collections.Generic;

/// <summary>
/// Ice covering a water layer.
/// </summary>
public class Ice : Entity
{
	public IceID typeId
	{
		get { return (IceID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(FloorTileLayer layer)
	{
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(layer, new List<FloorTileLayer>(), FloorIntVector2.DEFAULT_ROTATION, FloorTileLayer.OccupierType.HARD);
	}
}
