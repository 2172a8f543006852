using System;

/// <summary>
/// Items an entity holds. A building has one for its stock (Storage) and one for items on their
/// way to it (Incoming_Storage).
/// </summary>
public class EntityStorageData : EntityDataComponent
{
	public event Action<EntityStorageData, Item> onAddItem;

	public EntityStorageData(TypeID typeId = TypeID.Storage) : base(typeId)
	{
	}

	/// <summary>
	/// Whether one more item can be stored or sent here.
	/// </summary>
	public bool HasRoom()
	{
		throw new NotImplementedException("issue 6");
	}
}
