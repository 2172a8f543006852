/// <summary>
/// How many structures (fields, piers, platforms) a building may place around itself.
/// </summary>
public class BuildingStructuresDataInfo : EntityDataComponentInfo
{
	public int maxStructuresPlaced;

	public BuildingStructuresDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Structures;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(maxStructuresPlaced, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out maxStructuresPlaced, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
