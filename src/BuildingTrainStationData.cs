using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A train station's platforms and the trains docked at it.
/// </summary>
public class BuildingTrainStationData : EntityDataComponent
{
	public List<Train> dockedTrains = new List<Train>();

	public BuildingTrainStationData() : base(TypeID.Building_Train_Station)
	{
	}

	/// <summary>
	/// The station's platform layers (its structures) in platforms: a layer joins the platform it lines
	/// up with (a neighbouring layer facing the same way), else it starts a new one; layers are in
	/// order along the platform.
	/// </summary>
	public List<TrainStationPlatform> platforms
	{
		get
		{
			List<TrainStationPlatform> result = new List<TrainStationPlatform>();
			BuildingStructuresData structuresData = ((Building)entity).structuresData;
			if(structuresData == null)
			{
				return result;
			}
			foreach(TrainPlatformLayer layer in structuresData.structures.OfType<TrainPlatformLayer>())
			{
				FloorIntVector2 coord = layer.occupierData.mainBaseLayer.coord;
				TrainStationPlatform platform = result.Find(_platform => _platform.platformLayers.Exists(_layer => _layer.occupierData.rotation == layer.occupierData.rotation && FloorIntVector2.Distance(_layer.occupierData.mainBaseLayer.coord, coord) == 1));
				if(platform == null)
				{
					platform = new TrainStationPlatform();
					result.Add(platform);
				}
				platform.platformLayers.Add(layer);
				platform.platformLayers.Sort((_a, _b) => (_a.occupierData.mainBaseLayer.coord.x + _a.occupierData.mainBaseLayer.coord.y).CompareTo(_b.occupierData.mainBaseLayer.coord.x + _b.occupierData.mainBaseLayer.coord.y));
			}
			return result;
		}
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
		foreach(TrainStationPlatform platform in platforms)
		{
			platform.GetTracks(result);
		}
	}

	int[] ppDockedTrainUIds;

	public override int Serialise(byte[] buffer, int offset)
	{
		return DataEncoder.EncodeEntities(dockedTrains, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return DataEncoder.DecodeEntities(out ppDockedTrainUIds, buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		dockedTrains = Game.instance.GetEntitiesByUIds<Train>(ppDockedTrainUIds);
	}
}
