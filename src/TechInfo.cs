/// <summary>
/// A researchable tech; repeatAmount above 0 means it can be researched that many times.
/// </summary>
public class TechInfo : ISerialisable
{
	public TechID typeId;
	public int repeatAmount;
	public bool isPreResearched;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(typeId, buffer, offset);
		offset = DataEncoder.Encode(repeatAmount, buffer, offset);
		offset = DataEncoder.Encode(isPreResearched, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out typeId, buffer, offset);
		offset = DataEncoder.Decode(out repeatAmount, buffer, offset);
		offset = DataEncoder.Decode(out isPreResearched, buffer, offset);
		return offset;
	}
}
