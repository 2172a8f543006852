using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything placed in the game world. Each subclass exposes byteTypeId as its own typed typeId;
/// info is the codex entry for that type. Data components are kept in dataComponents and the
/// common ones also in the typed fields below.
/// </summary>
public class Entity : ISerialisable
{
	public enum HoverState
	{
		OFF,
		HOVER,
	}

	public enum SelectableState
	{
		DISABLED,
		UNSELECTED,
		SELECTED,
	}

	/// <summary>
	/// Entity class name → kind, for the classes GenerateObject is asked for; a subclass not listed
	/// (e.g. TreeField) takes the kind of its nearest listed base class.
	/// </summary>
	static readonly Dictionary<string, EntityInfo.Type> classInfoTypeDict = new Dictionary<string, EntityInfo.Type>()
	{
		{ "Animal", EntityInfo.Type.ANIMAL },
		{ "Boat", EntityInfo.Type.BOAT },
		{ "Bridge", EntityInfo.Type.BRIDGE },
		{ "Building", EntityInfo.Type.BUILDING },
		{ "Cliff", EntityInfo.Type.CLIFF },
		{ "Flag", EntityInfo.Type.FLAG },
		{ "Flora", EntityInfo.Type.FLORA },
		{ "Ice", EntityInfo.Type.ICE },
		{ "Item", EntityInfo.Type.ITEM },
		{ "LandRoute", EntityInfo.Type.LAND_ROUTE },
		{ "NaturalResource", EntityInfo.Type.NATURAL_RESOURCE },
		{ "Projectile", EntityInfo.Type.PROJECTILE },
		{ "RoadBridge", EntityInfo.Type.ROAD_BRIDGE },
		{ "RoadBridgeSegment", EntityInfo.Type.ROAD_BRIDGE_SEGMENT },
		{ "Structure", EntityInfo.Type.STRUCTURE },
		{ "Track", EntityInfo.Type.TRACK },
		{ "Train", EntityInfo.Type.TRAIN },
		{ "TrainEngine", EntityInfo.Type.TRAIN_ENGINE },
		{ "TrainHopper", EntityInfo.Type.TRAIN_HOPPER },
		{ "Tunnel", EntityInfo.Type.TUNNEL },
		{ "TunnelSegment", EntityInfo.Type.TUNNEL_SEGMENT },
		{ "Unit", EntityInfo.Type.UNIT },
		{ "Utility", EntityInfo.Type.UTILITY },
		{ "WaterContent", EntityInfo.Type.WATER_CONTENT },
	};

	public int uid;
	public byte byteTypeId;
	public EntityInfo.Type type;
	public EntityInfo info;

	public List<EntityDataComponent> dataComponents = new List<EntityDataComponent>();
	public EntityOccupierData occupierData;
	public EntityOwnerData ownerData;
	public EntityStorageData storageData;
	public EntityTimestampData timestampData;

	/// <summary>
	/// Raised by AddEvent; the entity's render (or anything else showing the entity) listens.
	/// </summary>
	public event Action<Entity, EntityEvent> onEvent;

	EntityRender render;

	#region Creation

	/// <summary>
	/// Makes an entity of the type from the codex, unregistered and with no uid: the class the info
	/// names (e.g. TreeField for a tree field structure), or T when the info names none or there is
	/// no info for the type (e.g. flags).
	/// </summary>
	public static T GenerateObject<T>(byte typeId) where T : Entity
	{
		Game.instance.codex.TryGetInfo(GetInfoType(typeof(T)), typeId, out EntityInfo info);
		return GenerateObject<T>(info, typeId);
	}

	/// <summary>
	/// As GenerateObject(typeId), with the info given (null for none).
	/// </summary>
	public static T GenerateObject<T>(EntityInfo info, byte typeId) where T : Entity
	{
		System.Type entityClass = typeof(T);
		if(info != null && !string.IsNullOrEmpty(info.entityClass))
		{
			entityClass = System.Type.GetType(info.entityClass);
			if(entityClass == null || !typeof(T).IsAssignableFrom(entityClass))
			{
				throw new ArgumentException("Entity class '" + info.entityClass + "' of " + info.type + " " + typeId + " is not a " + typeof(T).Name);
			}
		}

		T entity = (T)Activator.CreateInstance(entityClass);
		entity.byteTypeId = typeId;
		entity.type = GetInfoType(entityClass);
		entity.info = info;
		return entity;
	}

	/// <summary>
	/// The kind of entity a class makes, from the class or its nearest listed base class.
	/// </summary>
	public static EntityInfo.Type GetInfoType(System.Type entityClass)
	{
		for(System.Type t = entityClass; t != null && t != typeof(Entity); t = t.BaseType)
		{
			if(classInfoTypeDict.TryGetValue(t.Name, out EntityInfo.Type infoType))
			{
				return infoType;
			}
		}
		throw new ArgumentException("No entity kind for class " + entityClass.Name);
	}

	#endregion

	#region Info and data components

	public T GetInfo<T>() where T : EntityInfo
	{
		return (T)info;
	}

	public string GetName()
	{
		return info != null && !string.IsNullOrEmpty(info.name) ? info.name : type + " " + byteTypeId;
	}

	/// <summary>
	/// Whether this is a structure of the given type.
	/// </summary>
	public bool Is(StructureID structureTypeId)
	{
		return type == EntityInfo.Type.STRUCTURE && byteTypeId == (byte)structureTypeId;
	}

	/// <summary>
	/// The component of that type, or null when the entity has none.
	/// </summary>
	public T GetDataComponent<T>(EntityDataComponent.TypeID typeId) where T : EntityDataComponent
	{
		for(int i = 0, iLen = dataComponents.Count; i < iLen; i++)
		{
			if(dataComponents[i].typeId == typeId)
			{
				return dataComponents[i] as T;
			}
		}
		return null;
	}

	public void AddDataComponent(EntityDataComponent dataComp)
	{
		dataComp.entity = this;
		dataComponents.Add(dataComp);
		AssignDataComponent(dataComp);
	}

	/// <summary>
	/// Keeps a newly added component in its typed field; subclasses add their own types.
	/// </summary>
	protected virtual void AssignDataComponent(EntityDataComponent dataComp)
	{
		switch(dataComp.typeId)
		{
			case EntityDataComponent.TypeID.Occupier:
				occupierData = (EntityOccupierData)dataComp;
				break;
			case EntityDataComponent.TypeID.Owner:
				ownerData = (EntityOwnerData)dataComp;
				break;
			case EntityDataComponent.TypeID.Storage:
				storageData = (EntityStorageData)dataComp;
				break;
			case EntityDataComponent.TypeID.Timestamp:
				timestampData = (EntityTimestampData)dataComp;
				break;
		}
	}

	/// <summary>
	/// Gives the entity a timestamp component, so it can schedule actions, unless it has one.
	/// </summary>
	public void CreateTimestampData()
	{
		if(timestampData == null)
		{
			AddDataComponent(new EntityTimestampData());
		}
	}

	#endregion

	#region Events and render

	public void AddEvent(EntityEvent.Type eventType, int value = 0)
	{
		onEvent?.Invoke(this, new EntityEvent(eventType, value));
	}

	public void CreateRender()
	{
		if(render != null)
		{
			return;
		}
		render = new GameObject(GetName()).AddComponent<EntityRender>();
		render.entity = this;
	}

	public void DestroyRender()
	{
		if(render == null)
		{
			return;
		}
		render.entity = null;
		render.gameObject.SetActive(false);
		render = null;
	}

	public EntityRender GetRender()
	{
		return render;
	}

	#endregion

	#region Game loop

	/// <summary>
	/// Runs each tick while the entity is in Game.dirtyEntities. The base entity has nothing left
	/// to update, so it leaves the list.
	/// </summary>
	public virtual void CustomUpdate()
	{
		Game.instance.dirtyEntities.Remove(this);
	}

	/// <summary>
	/// Runs an action scheduled with timestampData; returns whether it was handled. The base class
	/// handles none.
	/// </summary>
	public virtual bool ProcessAction(int action)
	{
		return false;
	}

	/// <summary>
	/// Tears the entity down when it leaves the game.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if(occupierData != null)
		{
			occupierData.ReleaseLayers();
		}
		DestroyRender();
	}

	/// <summary>
	/// Runs OnDestroy; Game.OnEntityDestroyed calls it when the entity leaves the game.
	/// </summary>
	public void Destroy()
	{
		OnDestroy();
	}

	#endregion

	#region Serialisation

	/// <summary>
	/// Links references read as uids, once every entity of the save exists.
	/// </summary>
	public virtual void OnPostDeserialise()
	{
		foreach (EntityDataComponent dataComp in dataComponents)
			dataComp.OnPostDeserialise();
	}

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(uid, buffer, offset);
		offset = DataEncoder.Encode(byteTypeId, buffer, offset);
		offset = DataEncoder.Encode(dataComponents.Count, buffer, offset);
		foreach (EntityDataComponent dataComp in dataComponents)
		{
			offset = DataEncoder.Encode(dataComp.typeId, buffer, offset);
			offset = dataComp.Serialise(buffer, offset);
		}
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out uid, buffer, offset);
		offset = DataEncoder.Decode(out byteTypeId, buffer, offset);
		type = GetInfoType(GetType());
		Game.instance.codex.TryGetInfo(type, byteTypeId, out info);
		offset = DataEncoder.Decode(out int count, buffer, offset);
		for (int i = 0; i < count; i++)
		{
			offset = DataEncoder.Decode(out EntityDataComponent.TypeID dataCompTypeId, buffer, offset);
			EntityDataComponent dataComp = EntityDataComponent.Create(dataCompTypeId);
			offset = dataComp.Deserialise(buffer, offset);
			AddDataComponent(dataComp);
		}
		return offset;
	}

	#endregion
}
