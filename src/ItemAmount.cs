/// <summary>
/// An amount of one item type, e.g. a construction cost.
/// </summary>
public class ItemAmount : ISerialisable
{
	public ItemID itemTypeId;
	public int amount;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		return offset;
	}
}
