/// <summary>
/// When a building's active need (an item type, or a category when itemTypeId is _NONE) is next
/// checked.
/// </summary>
public class BuildingActiveNeedTimestamp : ISerialisable
{
	public Building building;
	public ItemID itemTypeId;
	public int category;

	/// <summary>
	/// Links building from the uid read by Deserialise.
	/// </summary>
	public void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
