/// <summary>
/// Codex data for one data component of an entity kind (e.g. a building's construction costs).
/// </summary>
public class EntityDataComponentInfo : ISerialisable
{
	public EntityDataComponent.TypeID typeId;

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(typeId, buffer, offset);
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out typeId, buffer, offset);
		return offset;
	}
}
