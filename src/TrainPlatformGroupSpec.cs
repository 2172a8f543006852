using System.Collections.Generic;

/// <summary>
/// One platform of a train station: the station tiles along it (relative to the base origin)
/// and the direction from them to the platform track.
/// </summary>
public class TrainPlatformGroupSpec : ISerialisable
{
	public List<FloorIntVector2> offsets = new List<FloorIntVector2>();
	public FloorIntVector2 platformDir;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(offsets, buffer, offset);
		offset = DataEncoder.EncodeObj(platformDir, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out offsets, buffer, offset);
		offset = DataEncoder.DecodeObj(out platformDir, buffer, offset);
		return offset;
	}
}
