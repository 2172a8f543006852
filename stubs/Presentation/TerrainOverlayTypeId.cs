// Stand-in for the game's presentation layer (the terrain overlay types): the look of a tile highlight, named.
public class TerrainOverlayTypeId
{
	public static readonly TerrainOverlayTypeId _None = new TerrainOverlayTypeId("_None");
	public static readonly TerrainOverlayTypeId ValidPlacement = new TerrainOverlayTypeId("ValidPlacement");
	public static readonly TerrainOverlayTypeId InvalidPlacement = new TerrainOverlayTypeId("InvalidPlacement");
	public static readonly TerrainOverlayTypeId PriorityLayerAdd = new TerrainOverlayTypeId("PriorityLayerAdd");
	public static readonly TerrainOverlayTypeId PriorityLayerInvalid = new TerrainOverlayTypeId("PriorityLayerInvalid");
	public static readonly TerrainOverlayTypeId PriorityLayerRemove = new TerrainOverlayTypeId("PriorityLayerRemove");
	public static readonly TerrainOverlayTypeId ProximityBoost = new TerrainOverlayTypeId("ProximityBoost");
	public static readonly TerrainOverlayTypeId SculptWhole = new TerrainOverlayTypeId("SculptWhole");
	public static readonly TerrainOverlayTypeId SculptWholeValid = new TerrainOverlayTypeId("SculptWholeValid");
	public static readonly TerrainOverlayTypeId SculptWholeInvalid = new TerrainOverlayTypeId("SculptWholeInvalid");
	public static readonly TerrainOverlayTypeId SculptCornerTL = new TerrainOverlayTypeId("SculptCornerTL");
	public static readonly TerrainOverlayTypeId SculptCornerTR = new TerrainOverlayTypeId("SculptCornerTR");
	public static readonly TerrainOverlayTypeId SculptCornerBL = new TerrainOverlayTypeId("SculptCornerBL");
	public static readonly TerrainOverlayTypeId SculptCornerBR = new TerrainOverlayTypeId("SculptCornerBR");
	public static readonly TerrainOverlayTypeId SculptSideNorthInvalid = new TerrainOverlayTypeId("SculptSideNorthInvalid");
	public static readonly TerrainOverlayTypeId SculptSideEastInvalid = new TerrainOverlayTypeId("SculptSideEastInvalid");
	public static readonly TerrainOverlayTypeId SculptSideSouthInvalid = new TerrainOverlayTypeId("SculptSideSouthInvalid");
	public static readonly TerrainOverlayTypeId SculptSideWestInvalid = new TerrainOverlayTypeId("SculptSideWestInvalid");

	public readonly string name;

	TerrainOverlayTypeId(string name)
	{
		this.name = name;
	}

	public override string ToString()
	{
		return name;
	}
}
