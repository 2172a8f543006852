/// <summary>
/// A building's request for an amount of one item type; amount falls as items are sourced.
/// Game checks it at checkTick (-1: no check pending).
/// </summary>
public class ItemDemand : ISerialisable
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

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		offset = DataEncoder.Encode(checkTick, buffer, offset);
		offset = DataEncoder.Encode(sourceType, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		offset = DataEncoder.Decode(out checkTick, buffer, offset);
		offset = DataEncoder.Decode(out sourceType, buffer, offset);
		return offset;
	}
}
