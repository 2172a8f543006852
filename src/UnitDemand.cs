/// <summary>
/// A request for a unit of one type, made by a building (a worker) or a land route (its
/// carrier); Game checks it at checkTick (-1: no check pending).
/// </summary>
public class UnitDemand : ISerialisable
{
	public UnitID unitTypeId;
	public Entity sourcingEntity;
	public Player player;
	/// <summary>
	/// The demanding building's slot for the unit; -1 for none.
	/// </summary>
	public int buildingUnitId = -1;
	public int checkTick = -1;
	int ppSourcingEntityUId;

	/// <summary>
	/// Links sourcingEntity from the uid read by Deserialise.
	/// </summary>
	public void OnPostDeserialise()
	{
		sourcingEntity = Game.instance.GetEntityByUId<Entity>(ppSourcingEntityUId);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(unitTypeId, buffer, offset);
		offset = DataEncoder.EncodeEntity(sourcingEntity, buffer, offset);
		offset = DataEncoder.Encode(player.gameId, buffer, offset);
		offset = DataEncoder.Encode(buildingUnitId, buffer, offset);
		return DataEncoder.Encode(checkTick, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out unitTypeId, buffer, offset);
		offset = DataEncoder.Decode(out ppSourcingEntityUId, buffer, offset);
		offset = DataEncoder.Decode(out byte gameId, buffer, offset);
		player = Game.instance.playerManager.GetPlayer(gameId);
		offset = DataEncoder.Decode(out buildingUnitId, buffer, offset);
		return DataEncoder.Decode(out checkTick, buffer, offset);
	}
}
