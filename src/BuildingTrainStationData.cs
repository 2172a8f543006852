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
}
