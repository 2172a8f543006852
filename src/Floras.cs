using System.Collections.Generic;

public class Floras
{
	/// <summary>
	/// Builds a fresh list of every flora type on each call; offsets are relative to the main cell.
	/// </summary>
	public static List<FloraInfo> Get()
	{
		List<FloraInfo> infos = new List<FloraInfo>();

		// Trees share their tile with other semi-hard flora; the rest fill theirs alone.
		infos.Add(Create(FloraID.Oak, Flora.Category.Tree, FloorTileLayer.OccupierType.SEMI_HARD, "Tree", 1, 1));
		infos.Add(Create(FloraID.Rock_Small, Flora.Category.Rock, FloorTileLayer.OccupierType.HARD, "", 1, 1));
		infos.Add(Create(FloraID.Small_Runestone, Flora.Category.Decoration, FloorTileLayer.OccupierType.HARD, "Runestone", 1, 1));
		infos.Add(Create(FloraID.Large_Runestone, Flora.Category.Decoration, FloorTileLayer.OccupierType.HARD, "Runestone", 2, 2));
		infos.Add(Create(FloraID.Crashed_Colony_Ship, Flora.Category.Decoration, FloorTileLayer.OccupierType.HARD, "", 2, 2));
		// The mountain mine is 3 × 3 around its main cell; a shaft mine's entrance lies 2 cells in front.
		FloraInfo mountainMine = Create(FloraID.MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A, Flora.Category.MountainMine, FloorTileLayer.OccupierType.HARD, "MountainNaturalResourceMine", 0, 0);
		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				mountainMine.baseOffsets.Add(new BuildingBaseOffset() { coord = new FloorIntVector2(x, y) });
			}
		}
		infos.Add(mountainMine);

		return infos;
	}

	/// <summary>
	/// A flora covering width × depth cells from its main cell, east and south.
	/// </summary>
	static FloraInfo Create(FloraID typeId, Flora.Category category, FloorTileLayer.OccupierType occupierType, string entityClass, int width, int depth)
	{
		FloraInfo info = new FloraInfo() { typeId = typeId, type = EntityInfo.Type.FLORA, name = typeId.ToString().Replace('_', ' '), category = category, occupierType = occupierType, entityClass = entityClass };
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y > -depth; y--)
			{
				info.baseOffsets.Add(new BuildingBaseOffset() { coord = new FloorIntVector2(x, y) });
			}
		}
		return info;
	}
}
