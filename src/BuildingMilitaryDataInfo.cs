using System.Collections.Generic;

/// <summary>
/// A military building's target locations, relative to its base origin; the first one is where
/// it attacks from.
/// </summary>
public class BuildingMilitaryDataInfo : EntityDataComponentInfo
{
	public List<FloorIntVector2Direction> targetLocations = new List<FloorIntVector2Direction>();

	public BuildingMilitaryDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Military;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(targetLocations, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out targetLocations, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
