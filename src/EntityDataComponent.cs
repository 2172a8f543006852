/// <summary>
/// One part of an entity's data (where it stands, who owns it, what it stores...). An entity
/// holds its components in a list and keeps the common ones in typed fields too.
/// </summary>
public class EntityDataComponent
{
	public enum TypeID
	{
		_NONE,
		Occupier,
		Owner,
		Storage,
		Incoming_Storage,
		Timestamp,
		Building_Active_Needs,
		Building_Bot_Creation,
		Building_Construction,
		Building_Military,
		Building_Production,
		Building_Production_Mountain_Mine,
		Building_Proximity_Boost,
		Building_Proximity_Limits,
		Building_Structures,
		Building_Temporary_Storage,
		Building_Train_Station,
	}

	public TypeID typeId;
	public Entity entity;

	public EntityDataComponent(TypeID typeId)
	{
		this.typeId = typeId;
	}

	/// <summary>
	/// A new component of that type, for an entity being read from a save.
	/// </summary>
	public static EntityDataComponent Create(TypeID typeId)
	{
		switch (typeId)
		{
			case TypeID.Occupier: return new EntityOccupierData();
			case TypeID.Owner: return new EntityOwnerData();
			case TypeID.Storage: return new EntityStorageData();
			case TypeID.Incoming_Storage: return new EntityStorageData(TypeID.Incoming_Storage);
			case TypeID.Timestamp: return new EntityTimestampData();
			case TypeID.Building_Active_Needs: return new BuildingActiveNeedsData();
			case TypeID.Building_Bot_Creation: return new BuildingBotCreationData();
			case TypeID.Building_Production: return new BuildingProductionData();
			case TypeID.Building_Proximity_Boost: return new BuildingProximityBoostData();
			case TypeID.Building_Structures: return new BuildingStructuresData();
			case TypeID.Building_Temporary_Storage: return new BuildingTemporaryStorageData();
			case TypeID.Building_Train_Station: return new BuildingTrainStationData();
		}
		throw new System.ArgumentOutOfRangeException(nameof(typeId), typeId, "No data component class");
	}

	/// <summary>
	/// Writes the component's own data; the base component has none. Players and layers are read
	/// back at once (they are loaded before entities), entities as uids linked in OnPostDeserialise.
	/// </summary>
	public virtual int Serialise(byte[] buffer, int offset)
	{
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		return offset;
	}

	public virtual void OnPostDeserialise()
	{
	}
}
