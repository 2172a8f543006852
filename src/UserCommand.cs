/// <summary>
/// One change a player makes to the game. Commands are recorded with Game.RecordUserCommand, run
/// at their timestamp, kept in the processed list and saved, so a save can be replayed. Each
/// subclass keeps a parameterless constructor so DataEncoder.DecodeExtList can recreate it.
/// </summary>
public abstract class UserCommand : ISerialisable
{
	public int uid;
	public int timestamp;
	public byte playerId;
	public bool isReplay;

	/// <summary>
	/// Applies the command to the game; false means it failed and is dropped from the history.
	/// </summary>
	public abstract bool Process();

	/// <summary>
	/// Runs after Process succeeded and the command joined the histories.
	/// </summary>
	public virtual void OnProcessed()
	{
	}

	/// <summary>
	/// Runs after Process during a replay.
	/// </summary>
	public virtual void ProcessReplay()
	{
	}

	/// <summary>
	/// Runs on the issuing machine before a networked command is sent.
	/// </summary>
	public virtual void Prepare()
	{
	}

	/// <summary>
	/// Undoes Prepare when the command comes back from the network to the machine that sent it.
	/// </summary>
	public virtual void Unprepare()
	{
	}

	/// <summary>
	/// The layer a replay camera centres on, or null when the command has none.
	/// </summary>
	public virtual FloorTileLayer GetFocusLayer()
	{
		return null;
	}

	public virtual void OnPostDeserialise()
	{
	}

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(uid, buffer, offset);
		offset = DataEncoder.Encode(timestamp, buffer, offset);
		offset = DataEncoder.Encode(playerId, buffer, offset);
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out uid, buffer, offset);
		offset = DataEncoder.Decode(out timestamp, buffer, offset);
		offset = DataEncoder.Decode(out playerId, buffer, offset);
		return offset;
	}

	public override string ToString()
	{
		return ReusableData.FormatString("{0} - uid:{1}, timestamp:{2}, playerId:{3}", GetType().Name, uid, timestamp, playerId);
	}
}
