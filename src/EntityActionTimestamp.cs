/// <summary>
/// An entity's action scheduled for a tick (pooled through ReusableData).
/// </summary>
public class EntityActionTimestamp : ISerialisable
{
	public Entity entity;
	public int action;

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
