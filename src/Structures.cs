using System.Collections.Generic;

/// <summary>
/// The core game's structure infos, built in code as Tracks.Get() builds the track pieces.
/// </summary>
public class Structures
{
	public static List<StructureInfo> Get()
	{
		return new List<StructureInfo>()
		{
			// One tile a forester plants and lets grow.
			Create(new TreeFieldInfo() { typeId = StructureID.Tree_Field, entityClass = "TreeField", category = Structure.Category.Custom_Field, growthTime = 600 }),
			// A station platform tile, its top 2 above the track beside it.
			Create(new TrainPlatformInfo() { typeId = StructureID.Train_Platform, entityClass = "TrainPlatformLayer", canRotate = true, heightOffset = 2 }),
			// A harbour's pier foot, on the land under its pier layer.
			Create(new StructureInfo() { typeId = StructureID.Pier }),
		};
	}

	static StructureInfo Create(StructureInfo info)
	{
		info.type = EntityInfo.Type.STRUCTURE;
		info.name = info.typeId.ToString().Replace('_', ' ');
		info.baseOffsets.Add(new BuildingBaseOffset() { coord = FloorIntVector2.ZERO });
		return info;
	}
}
