/// <summary>
/// A player's action scheduled for a tick (pooled through ReusableData).
/// </summary>
public class PlayerActionTimestamp : ISerialisable
{
	public Player player;
	public int action;

	/// <summary>
	/// Hands the timestamp back to the pool; it must not be used after.
	/// </summary>
	public void Release()
	{
		ReusableData.Release(this);
	}

	/// <summary>
	/// Links player from the id read by Deserialise.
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
