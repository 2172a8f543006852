using System.Collections.Generic;

/// <summary>
/// One tile of a building's or structure's footprint, relative to its base origin, with what
/// the tile must satisfy and what is made on it.
/// </summary>
public class BuildingBaseOffset : ISerialisable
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

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(coord, buffer, offset);
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		offset = DataEncoder.Encode(isOccupy, buffer, offset);
		offset = DataEncoder.Encode(isPassable, buffer, offset);
		offset = DataEncoder.Encode(doesNeedUnoccupied, buffer, offset);
		offset = DataEncoder.Encode(isOwnedTerritoryRequired, buffer, offset);
		offset = DataEncoder.Encode(heightOccupation, buffer, offset);
		offset = DataEncoder.Encode(isMatchBuilding, buffer, offset);
		offset = DataEncoder.Encode(isPlatformTrack, buffer, offset);
		offset = DataEncoder.Encode(layerTypeToCreate, buffer, offset);
		offset = DataEncoder.Encode(customLayerHeights, buffer, offset);
		offset = DataEncoder.EncodeList(inaccessibleDirections, buffer, offset);
		offset = DataEncoder.Encode(structureToCreate, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out coord, buffer, offset);
		offset = DataEncoder.DecodeList(out requirements, buffer, offset);
		offset = DataEncoder.Decode(out isOccupy, buffer, offset);
		offset = DataEncoder.Decode(out isPassable, buffer, offset);
		offset = DataEncoder.Decode(out doesNeedUnoccupied, buffer, offset);
		offset = DataEncoder.Decode(out isOwnedTerritoryRequired, buffer, offset);
		offset = DataEncoder.Decode(out heightOccupation, buffer, offset);
		offset = DataEncoder.Decode(out isMatchBuilding, buffer, offset);
		offset = DataEncoder.Decode(out isPlatformTrack, buffer, offset);
		offset = DataEncoder.Decode(out layerTypeToCreate, buffer, offset);
		offset = DataEncoder.Decode(out customLayerHeights, buffer, offset);
		offset = DataEncoder.DecodeList(out inaccessibleDirections, buffer, offset);
		offset = DataEncoder.Decode(out structureToCreate, buffer, offset);
		return offset;
	}
}
