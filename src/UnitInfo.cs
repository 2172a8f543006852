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
}
