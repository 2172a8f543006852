/// <summary>
/// A building's request for an amount of one item type; amount falls as items are sourced.
/// Game checks it at checkTick (-1: no check pending).
/// </summary>
public class ItemDemand
{
	public enum SourceType
	{
		/// <summary>
		/// Sourced from any building that has the item.
		/// </summary>
		Default,
		/// <summary>
		/// Sourced only from the storage building's import buildings.
		/// </summary>
		Storage,
	}

	public ItemID itemTypeId;
	public int amount;
	public int checkTick = -1;
	public SourceType sourceType;
	public Building sourcingBuilding;

	/// <summary>
	/// Whether the demanding building can take another item.
	/// </summary>
	public bool HasRoomAtSourcingBuilding()
	{
		return sourcingBuilding.storageData.HasRoom();
	}
}
