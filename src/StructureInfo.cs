using System.Collections.Generic;

/// <summary>
/// A kind of structure: its footprint (relative to its main tile, facing north), whether it
/// rotates or needs flat ground, and how many same-type neighbours it needs.
/// </summary>
public class StructureInfo : EntityInfo
{
	public StructureID typeId;
	public Structure.Category category;
	public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();
	public bool canRotate;
	public bool isRequiresFlat;
	/// <summary>
	/// Base offsets that must touch a structure of the same type and parent building (0 = none).
	/// </summary>
	public int minimumNeighbours;

	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (StructureID)value;
	}
}
