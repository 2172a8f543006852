using System.Collections.Generic;

/// <summary>
/// A train station's platforms and the trains docked at it.
/// </summary>
public class BuildingTrainStationData : EntityDataComponent
{
	public List<TrainStationPlatform> platforms = new List<TrainStationPlatform>();
	public List<Train> dockedTrains = new List<Train>();

	public BuildingTrainStationData() : base(TypeID.Building_Train_Station)
	{
	}

	/// <summary>
	/// A platform layer joins the platform it lines up with (a neighbouring layer facing the same way),
	/// else it starts a new one; layers stay in order along the platform.
	/// </summary>
	public void AddPlatformLayer(TrainPlatformLayer layer)
	{
		FloorIntVector2 coord = layer.occupierData.mainBaseLayer.coord;
		TrainStationPlatform platform = platforms.Find(_platform => _platform.platformLayers.Exists(_layer => _layer.occupierData.rotation == layer.occupierData.rotation && FloorIntVector2.Distance(_layer.occupierData.mainBaseLayer.coord, coord) == 1));
		if(platform == null)
		{
			platform = new TrainStationPlatform();
			platforms.Add(platform);
		}
		platform.platformLayers.Add(layer);
		platform.platformLayers.Sort((_a, _b) => (_a.occupierData.mainBaseLayer.coord.x + _a.occupierData.mainBaseLayer.coord.y).CompareTo(_b.occupierData.mainBaseLayer.coord.x + _b.occupierData.mainBaseLayer.coord.y));
	}

	public TrainStationPlatform GetPlatform(int platformIndex)
	{
		return platforms[platformIndex];
	}

	/// <summary>
	/// Adds the tracks beside every platform to result, platform by platform.
	/// </summary>
	public void GetTracks(List<Track> result)
	{
		for(int i = 0, iLen = platforms.Count; i < iLen; i++)
		{
			platforms[i].GetTracks(result);
		}
	}

	List<int[]> ppPlatformLayerUIds = new List<int[]>();
	int[] ppDockedTrainUIds;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(platforms.Count, buffer, offset);
		foreach (TrainStationPlatform platform in platforms)
			offset = DataEncoder.EncodeEntities(platform.platformLayers, buffer, offset);
		return DataEncoder.EncodeEntities(dockedTrains, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out int platformCount, buffer, offset);
		for (int i = 0; i < platformCount; i++)
		{
			offset = DataEncoder.DecodeEntities(out int[] layerUIds, buffer, offset);
			ppPlatformLayerUIds.Add(layerUIds);
		}
		return DataEncoder.DecodeEntities(out ppDockedTrainUIds, buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		platforms = ppPlatformLayerUIds.ConvertAll(_uids => new TrainStationPlatform() { platformLayers = Game.instance.GetEntitiesByUIds<TrainPlatformLayer>(_uids) });
		dockedTrains = Game.instance.GetEntitiesByUIds<Train>(ppDockedTrainUIds);
	}
}
