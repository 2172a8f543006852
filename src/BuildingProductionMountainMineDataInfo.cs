/// <summary>
/// A mine built into a mountain: the mine's entrance tile relative to the mountain.
/// </summary>
public class BuildingProductionMountainMineDataInfo : EntityDataComponentInfo
{
	public FloorIntVector2 entranceTileOffset;

	public BuildingProductionMountainMineDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Mountain_Mine;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(entranceTileOffset, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out entranceTileOffset, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
