/// <summary>
/// An offset coordinate with a direction from it, e.g. a building entrance and the way its path
/// leaves.
/// </summary>
public class FloorIntVector2Direction : ISerialisable
{
	public FloorIntVector2 coord;
	public FloorIntVector2 dir;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(coord, buffer, offset);
		offset = DataEncoder.EncodeObj(dir, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out coord, buffer, offset);
		offset = DataEncoder.DecodeObj(out dir, buffer, offset);
		return offset;
	}
}
