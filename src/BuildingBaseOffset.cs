using System.Collections.Generic;

/// <summary>
/// One tile of a building's or structure's footprint, relative to its base origin, with what
/// the tile must satisfy and what is made on it.
/// </summary>
public class BuildingBaseOffset
{
	public FloorIntVector2 coord;
	public List<Requirement> requirements = new List<Requirement>();

	/// <summary>
	/// Whether the building occupies the tile's land layer.
	/// </summary>
	public bool isOccupy = true;
	public bool isPassable;
	public bool doesNeedUnoccupied = true;
	public bool isOwnedTerritoryRequired = true;
	/// <summary>
	/// Height the building takes above the tile; -1 for none.
	/// </summary>
	public int heightOccupation = -1;

	/// <summary>
	/// A tile where an existing building of the same type is matched (upgraded) instead.
	/// </summary>
	public bool isMatchBuilding;
	/// <summary>
	/// A tile that may hold a Train_Station_Platform track facing along the platform.
	/// </summary>
	public bool isPlatformTrack;

	/// <summary>
	/// A layer made on the tile with the building (only PIER is made), with optional corner
	/// heights and the sides units may not cross.
	/// </summary>
	public FloorTileLayer.Type layerTypeToCreate = FloorTileLayer.Type._NONE;
	public int[] customLayerHeights;
	public List<FloorIntVector2> inaccessibleDirections = new List<FloorIntVector2>();

	public StructureID structureToCreate = StructureID.None;
}
