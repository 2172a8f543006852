/// <summary>
/// The player an entity belongs to.
/// </summary>
public class EntityOwnerData : EntityDataComponent
{
	public Player owner;

	public EntityOwnerData() : base(TypeID.Owner)
	{
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// A null owner is written as game id 255 in place of a real player's id.
		return DataEncoder.Encode(owner != null ? owner.gameId : (byte)255, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out byte gameId, buffer, offset);
		// The 255 written for no owner is passed to GetPlayer like any other id.
		owner = Game.instance.playerManager.GetPlayer(gameId);
		return offset;
	}
}
