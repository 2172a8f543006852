/// <summary>
/// A request for a unit of one type, made by a building (a worker) or a land route (its
/// carrier); Game checks it at checkTick (-1: no check pending).
/// </summary>
public class UnitDemand : ISerialisable
{
	public UnitID unitTypeId;
	public Entity sourcingEntity;
	public Player player;
	/// <summary>
	/// The demanding building's slot for the unit; -1 for none.
	/// </summary>
	public int buildingUnitId = -1;
	public int checkTick = -1;

	/// <summary>
	/// Links sourcingEntity and player from the uids read by Deserialise.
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
