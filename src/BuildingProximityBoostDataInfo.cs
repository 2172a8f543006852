/// <summary>
/// How much a proximity-boost building boosts the tiles around it.
/// </summary>
public class BuildingProximityBoostDataInfo : EntityDataComponentInfo
{
	public float boost;

	public BuildingProximityBoostDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Proximity_Boost;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(boost, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out boost, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
