/// <summary>
/// A player's action scheduled for a tick (pooled through ReusableData).
/// </summary>
public class PlayerActionTimestamp : ISerialisable
{
	public Player player;
	public int action;
	byte ppPlayerGameId;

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
		player = Game.instance.playerManager.GetPlayer(ppPlayerGameId);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(player.gameId, buffer, offset);
		return DataEncoder.Encode(action, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppPlayerGameId, buffer, offset);
		return DataEncoder.Decode(out action, buffer, offset);
	}
}
