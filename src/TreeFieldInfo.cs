/// <summary>
/// A tree field: growthTime is the ticks from planting to fully grown.
/// </summary>
public class TreeFieldInfo : StructureInfo
{
	public int growthTime;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(growthTime, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out growthTime, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
