using System.Collections.Generic;

public class WaterContents
{
	/// <summary>
	/// Builds a fresh list of every water content type on each call.
	/// </summary>
	public static List<WaterContentInfo> Get()
	{
		List<WaterContentInfo> infos = new List<WaterContentInfo>();

		// A shoal of fish spreads over its cell and the one east of it.
		infos.Add(new WaterContentInfo() { typeId = WaterContentID.Fish, type = EntityInfo.Type.WATER_CONTENT, name = "Fish", baseOffsets = new List<BuildingBaseOffset>()
		{
			new BuildingBaseOffset() { coord = FloorIntVector2.ZERO },
			new BuildingBaseOffset() { coord = new FloorIntVector2(1, 0) },
		} });

		return infos;
	}
}
