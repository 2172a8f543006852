using System.Collections.Generic;

/// <summary>
/// Fish and the like, living in the top water layers it covers.
/// </summary>
public class WaterContent : Entity
{
	public WaterContentID typeId
	{
		get { return (WaterContentID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	/// <summary>
	/// Lies softly in its water layers, under anything built there.
	/// </summary>
	public void OnCreation(FloorTileLayer mainBaseLayer, List<FloorTileLayer> waterTileLayers, FloorIntVector2 rotation)
	{
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(mainBaseLayer, waterTileLayers, rotation, FloorTileLayer.OccupierType.SOFT);
	}

#region Overrides
	public override string ToString()
	{
		return "WaterContent[{0}] {1} {2}".FormatString(uid, typeId, occupierData.mainBaseLayer.coord);
	}
#endregion
}
