using System.Collections.Generic;

/// <summary>
/// Where an entity stands: its main layer, every layer it occupies, its facing and how firmly it
/// occupies them.
/// </summary>
public class EntityOccupierData : EntityDataComponent
{
	public FloorTileLayer mainBaseLayer;
	public List<FloorTileLayer> additionalBaseLayers = new List<FloorTileLayer>();
	public FloorIntVector2 rotation = FloorIntVector2.DEFAULT_ROTATION;
	public FloorTileLayer.OccupierType occupierType;

	public EntityOccupierData() : base(TypeID.Occupier)
	{
	}

	/// <summary>
	/// Redraws the floor under the entity: its main layer and every occupied layer.
	/// </summary>
	public void RefreshFloor()
	{
		if(mainBaseLayer != null)
		{
			mainBaseLayer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
		}
		for(int i = 0, iLen = additionalBaseLayers.Count; i < iLen; i++)
		{
			if(additionalBaseLayers[i] != mainBaseLayer)
			{
				additionalBaseLayers[i].OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
			}
		}
	}
}
