/// <summary>
/// A kind of unit: ticksPerTile is how long it takes to walk one tile, processTicks how long one
/// work step (e.g. a harvest) takes.
/// </summary>
public class UnitInfo : EntityInfo
{
	public UnitID typeId;
	public int ticksPerTile;
	public int processTicks;

	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (UnitID)value;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(ticksPerTile, buffer, offset);
		offset = DataEncoder.Encode(processTicks, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ticksPerTile, buffer, offset);
		offset = DataEncoder.Decode(out processTicks, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
