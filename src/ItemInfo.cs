/// <summary>
/// A kind of item; category groups items a building may take any of (ItemCategoryDemand).
/// </summary>
public class ItemInfo : EntityInfo
{
	public ItemID typeId;
	public int category;

	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (ItemID)value;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(category, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out category, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
