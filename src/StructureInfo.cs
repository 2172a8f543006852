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

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(category, buffer, offset);
		offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
		offset = DataEncoder.Encode(canRotate, buffer, offset);
		offset = DataEncoder.Encode(isRequiresFlat, buffer, offset);
		offset = DataEncoder.Encode(minimumNeighbours, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out category, buffer, offset);
		offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
		offset = DataEncoder.Decode(out canRotate, buffer, offset);
		offset = DataEncoder.Decode(out isRequiresFlat, buffer, offset);
		offset = DataEncoder.Decode(out minimumNeighbours, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
