/// <summary>
/// One item carried between buildings.
/// </summary>
public class Item : Entity
{
	public ItemID typeId
	{
		get { return (ItemID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(Player owner, Building sourceBuilding, Unit creatorUnit)
	{
		throw new System.NotImplementedException("issue 6");
	}

	/// <summary>
	/// Releases the item's demand and route before it is destroyed; shouldRedemand asks for a
	/// replacement.
	/// </summary>
	public void OnPreDestroy(bool shouldRedemand)
	{
		throw new System.NotImplementedException("issue 6");
	}
}
