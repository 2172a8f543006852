using System.Collections.Generic;

/// <summary>
/// A building that boosts the tiles around it; targetCoordHash holds the boosted coords.
/// </summary>
public class BuildingProximityBoostData : EntityDataComponent
{
	public HashSet<FloorIntVector2> targetCoordHash = new HashSet<FloorIntVector2>();

	public BuildingProximityBoostData() : base(TypeID.Building_Proximity_Boost)
	{
	}

	/// <summary>
	/// The boost info of the building's type at its current age.
	/// </summary>
	public BuildingProximityBoostDataInfo GetInfo()
	{
		Building building = (Building)entity;
		return building.GetInfo<BuildingInfo>().GetAgeCompInfo<BuildingProximityBoostDataInfo>(building.age, TypeID.Building_Proximity_Boost);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		return DataEncoder.EncodeList(new List<FloorIntVector2>(targetCoordHash), buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out List<FloorIntVector2> coords, buffer, offset);
		targetCoordHash = new HashSet<FloorIntVector2>(coords);
		return offset;
	}
}
