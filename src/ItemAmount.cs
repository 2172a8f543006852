/// <summary>
/// An amount of one item type, e.g. a construction cost.
/// </summary>
public class ItemAmount
{
	public ItemID itemTypeId;
	public int amount;
}
