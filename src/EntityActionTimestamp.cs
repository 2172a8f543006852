/// <summary>
/// An entity's action scheduled for a tick (pooled through ReusableData).
/// </summary>
public class EntityActionTimestamp : ISerialisable
{
	public Entity entity;
	public int action;
	int ppEntityUId;

	public void Process()
	{
		entity.ProcessAction(action);
	}

	/// <summary>
	/// Hands the timestamp back to the pool; it must not be used after.
	/// </summary>
	public void Release()
	{
		ReusableData.Release(this);
	}

	/// <summary>
	/// Links entity from the uid read by Deserialise.
	/// </summary>
	public void OnPostDeserialise()
	{
		entity = Game.instance.GetEntityByUId<Entity>(ppEntityUId);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(entity, buffer, offset);
		return DataEncoder.Encode(action, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppEntityUId, buffer, offset);
		return DataEncoder.Decode(out action, buffer, offset);
	}
}
