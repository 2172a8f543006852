using System.Collections.Generic;

/// <summary>
/// One platform of a train station: its platform layers, in order along the platform.
/// </summary>
public class TrainStationPlatform
{
	public List<TrainPlatformLayer> platformLayers = new List<TrainPlatformLayer>();

	/// <summary>
	/// Adds the track beside each platform layer to result, in the platform layers' order.
	/// </summary>
	public void GetTracks(List<Track> result)
	{
		for(int i = 0, iLen = platformLayers.Count; i < iLen; i++)
		{
			platformLayers[i].GetAdjacentTracks(result);
		}
	}
}
