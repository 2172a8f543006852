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
	/// Stands the entity on its layers: main and every additional layer get it as occupier of its
	/// occupierType.
	/// </summary>
	public void OccupyLayers(FloorTileLayer mainBaseLayer, List<FloorTileLayer> layers, FloorIntVector2 rotation, FloorTileLayer.OccupierType occupierType)
	{
		this.mainBaseLayer = mainBaseLayer;
		additionalBaseLayers = layers;
		this.rotation = rotation;
		this.occupierType = occupierType;
		Occupy(mainBaseLayer);
		foreach (FloorTileLayer layer in layers)
		{
			Occupy(layer);
		}
	}

	void Occupy(FloorTileLayer layer)
	{
		List<Entity> occupiers = occupierType == FloorTileLayer.OccupierType.SOFT ? layer.softOccupiers : layer.semiHardOccupiers;
		if (occupierType == FloorTileLayer.OccupierType.HARD)
		{
			layer.occupier = entity;
		}
		else if (!occupiers.Contains(entity))
		{
			occupiers.Add(entity);
		}
	}

	/// <summary>
	/// Takes the entity off every layer it occupies.
	/// </summary>
	public void ReleaseLayers()
	{
		foreach (FloorTileLayer layer in additionalBaseLayers)
		{
			Release(layer);
		}
		if (mainBaseLayer != null)
		{
			Release(mainBaseLayer);
		}
	}

	void Release(FloorTileLayer layer)
	{
		if (layer.occupier == entity)
		{
			layer.occupier = null;
		}
		layer.semiHardOccupiers.Remove(entity);
		layer.softOccupiers.Remove(entity);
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

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(mainBaseLayer?.GetRef(), buffer, offset);
		offset = DataEncoder.EncodeList(additionalBaseLayers.ConvertAll(_layer => _layer.GetRef()), buffer, offset);
		offset = DataEncoder.EncodeObj(rotation, buffer, offset);
		return DataEncoder.Encode(occupierType, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out FloorTileLayerRef mainRef, buffer, offset);
		mainBaseLayer = mainRef?.GetLayer();
		offset = DataEncoder.DecodeList(out List<FloorTileLayerRef> layerRefs, buffer, offset);
		additionalBaseLayers = layerRefs.ConvertAll(_ref => _ref.GetLayer());
		offset = DataEncoder.DecodeObj(out rotation, buffer, offset);
		return DataEncoder.Decode(out occupierType, buffer, offset);
	}
}
