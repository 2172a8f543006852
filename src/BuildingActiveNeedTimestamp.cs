/// <summary>
/// When a building's active need (an item type, or a category when itemTypeId is _NONE) is next
/// checked.
/// </summary>
public class BuildingActiveNeedTimestamp : ISerialisable
{
	public Building building;
	public ItemID itemTypeId;
	public int category;
	int ppBuildingUId;

	/// <summary>
	/// Links building from the uid read by Deserialise.
	/// </summary>
	public void OnPostDeserialise()
	{
		building = Game.instance.GetEntityByUId<Building>(ppBuildingUId);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(building, buffer, offset);
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		return DataEncoder.Encode(category, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		return DataEncoder.Decode(out category, buffer, offset);
	}
}
