using System.Collections.Generic;

/// <summary>
/// One platform of a train station: the station tiles along it (relative to the base origin)
/// and the direction from them to the platform track.
/// </summary>
public class TrainPlatformGroupSpec
{
	public List<FloorIntVector2> offsets = new List<FloorIntVector2>();
	public FloorIntVector2 platformDir;
}
