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
}
