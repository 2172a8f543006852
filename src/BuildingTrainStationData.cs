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
	/// The station's platforms, one for each platformGroupSpec of its info: the platform layers (its
	/// structures) standing on the spec's offsets, in the spec's order at the station's rotation and
	/// flip, so the order they were placed in doesn't matter. An offset with no layer is skipped.
	/// </summary>
	public List<TrainStationPlatform> platforms
	{
		get
		{
			List<TrainStationPlatform> result = new List<TrainStationPlatform>();
			Building station = (Building)entity;
			List<TrainPlatformLayer> layers = station.structuresData.structures.OfType<TrainPlatformLayer>().ToList();
			foreach(TrainPlatformGroupSpec spec in station.GetInfo<BuildingInfo>().GetCompInfo<BuildingTrainStationDataInfo>(TypeID.Building_Train_Station).platformGroupSpecs)
			{
				TrainStationPlatform platform = new TrainStationPlatform();
				foreach(FloorIntVector2 offset in spec.offsets)
				{
					FloorIntVector2 coord = station.occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(station.isFlipped ? FloorIntVector2.Flip(offset) : offset, station.occupierData.rotation);
					platform.platformLayers.AddRange(layers.FindAll(_layer => _layer.occupierData.mainBaseLayer.coord == coord));
				}
				result.Add(platform);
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
