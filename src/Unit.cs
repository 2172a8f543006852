/// <summary>
/// A bot: a carrier working a land route or a worker of a building.
/// </summary>
public class Unit : Entity
{
	public enum SubState
	{
		NONE,
		WORKER_PROCESSING_FARM_HARVESTING,
	}

	public UnitID typeId
	{
		get { return (UnitID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	/// <summary>
	/// Places the unit on layer facing rotation; buildingUnitId is its slot in the building that
	/// demanded it (-1 for none).
	/// </summary>
	public void OnCreation(Player owner, FloorTileLayer layer, FloorIntVector2 rotation, int buildingUnitId)
	{
		throw new System.NotImplementedException("issue 6");
	}

	/// <summary>
	/// Makes the unit ride in another entity (e.g. a boat).
	/// </summary>
	public void SetParentEntity(Entity parentEntity)
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void CancelProduction()
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void UnsetSourceDemand()
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void UnsetLandRoute()
	{
		throw new System.NotImplementedException("issue 6");
	}

	/// <summary>
	/// Sends the unit back to be recycled; isImmediate skips the walk back.
	/// </summary>
	public void RecycleToPrinter(bool isImmediate)
	{
		throw new System.NotImplementedException("issue 6");
	}
}
