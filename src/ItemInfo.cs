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
}
