/// <summary>
/// The codex data of one kind of entity. Subclasses add their typed typeId and map it to
/// byteTypeId, which the codex files infos under.
/// </summary>
public class EntityInfo : ISerialisable
{
	public enum Type
	{
		ANIMAL,
		BOAT,
		BRIDGE,
		BUILDING,
		CLIFF,
		FLAG,
		FLORA,
		ICE,
		ITEM,
		LAND_ROUTE,
		NATURAL_RESOURCE,
		PROJECTILE,
		ROAD_BRIDGE,
		ROAD_BRIDGE_SEGMENT,
		STRUCTURE,
		TRACK,
		TRAIN,
		TRAIN_ENGINE,
		TRAIN_HOPPER,
		TUNNEL,
		TUNNEL_SEGMENT,
		UNIT,
		UTILITY,
		WATER_CONTENT,
	}

	public Type type;
	public string name;
	/// <summary>
	/// Name of the Entity subclass made for this info (e.g. "TreeField"); empty means the class
	/// asked for.
	/// </summary>
	public string entityClass;

	public virtual byte byteTypeId { get; set; }

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(type, buffer, offset);
		offset = DataEncoder.Encode(name, buffer, offset);
		offset = DataEncoder.Encode(entityClass, buffer, offset);
		return DataEncoder.Encode(byteTypeId, buffer, offset);
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out type, buffer, offset);
		offset = DataEncoder.Decode(out name, buffer, offset);
		offset = DataEncoder.Decode(out entityClass, buffer, offset);
		offset = DataEncoder.Decode(out byte typeId, buffer, offset);
		byteTypeId = typeId;
		return offset;
	}
}
