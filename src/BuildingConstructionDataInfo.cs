using System.Collections.Generic;

/// <summary>
/// What a building costs to construct; no costs means it starts active.
/// </summary>
public class BuildingConstructionDataInfo : EntityDataComponentInfo
{
	public List<ItemAmount> costs = new List<ItemAmount>();

	public BuildingConstructionDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Construction;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(costs, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out costs, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
