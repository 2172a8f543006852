using System.Collections.Generic;

/// <summary>
/// How close two buildings of one type may stand: no target offset of the new building may come
/// closer than minDistance to a target offset of an existing one.
/// </summary>
public class BuildingProximityLimitsDataInfo : EntityDataComponentInfo
{
	public int minDistance;
	public List<FloorIntVector2> targetOffsets = new List<FloorIntVector2>();

	public BuildingProximityLimitsDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Proximity_Limits;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(minDistance, buffer, offset);
		offset = DataEncoder.EncodeList(targetOffsets, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out minDistance, buffer, offset);
		offset = DataEncoder.DecodeList(out targetOffsets, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
