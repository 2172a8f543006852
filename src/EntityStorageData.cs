using System;
using System.Collections.Generic;

/// <summary>
/// Items an entity holds. A building has one for its stock (Storage) and one for items on their
/// way to it (Incoming_Storage). Stock is counted per item type; a count may stand for no item
/// entity (the headquarters' start stock), and item entities put here are kept in items.
/// </summary>
public class EntityStorageData : EntityDataComponent
{
	public event Action<EntityStorageData, Item> onAddItem;

	public Dictionary<ItemID, int> itemCountDict = new Dictionary<ItemID, int>();
	public List<Item> items = new List<Item>();
	public int capacity = int.MaxValue;

	public EntityStorageData(TypeID typeId = TypeID.Storage) : base(typeId)
	{
	}

	/// <summary>
	/// Whether one more item can be stored or sent here; a building's items still on their way to
	/// it count as stored.
	/// </summary>
	public bool HasRoom()
	{
		int count = 0;
		foreach (int itemCount in itemCountDict.Values)
		{
			count += itemCount;
		}
		if (entity is Building building)
		{
			count += building.ownerData.owner.items.FindAll(_item => _item.targetBuilding == building && _item.currentStorage != building.storageData).Count;
		}
		return count < capacity;
	}

	public int GetCount(ItemID itemTypeId)
	{
		itemCountDict.TryGetValue(itemTypeId, out int count);
		return count;
	}

	/// <summary>
	/// Adds stock with no item entities behind it.
	/// </summary>
	public void AddCount(ItemID itemTypeId, int amount)
	{
		itemCountDict[itemTypeId] = GetCount(itemTypeId) + amount;
	}

	public void AddItem(Item item)
	{
		AddCount(item.typeId, 1);
		items.Add(item);
		item.currentStorage = this;
		item.lastCurrentStorageAddedTick = Game.instance.gameTick;
		onAddItem?.Invoke(this, item);
	}

	public void RemoveItem(Item item)
	{
		AddCount(item.typeId, -1);
		items.Remove(item);
		item.currentStorage = null;
	}

	/// <summary>
	/// Takes one item of the type out: a stored item entity, or else a new item made from the
	/// counted stock for owner.
	/// </summary>
	public Item TakeItem(ItemID itemTypeId, Player owner)
	{
		Item item = items.Find(_item => _item.typeId == itemTypeId);
		if (item != null)
		{
			RemoveItem(item);
			return item;
		}
		AddCount(itemTypeId, -1);
		return Game.instance.CreateItem(itemTypeId, owner, entity as Building);
	}

	int[] ppItemUIds;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeDict(itemCountDict, buffer, offset);
		offset = DataEncoder.EncodeEntities(items, buffer, offset);
		return DataEncoder.Encode(capacity, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeDict(out itemCountDict, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppItemUIds, buffer, offset);
		return DataEncoder.Decode(out capacity, buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		items = Game.instance.GetEntitiesByUIds<Item>(ppItemUIds);
		foreach (Item item in items)
			item.currentStorage = this;
	}
}
