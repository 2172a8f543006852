using System.Collections.Generic;

/// <summary>
/// A kind of flora: the cells it covers (relative to its main cell, unrotated), its category and
/// how firmly it occupies its layers.
/// </summary>
public class FloraInfo : EntityInfo
{
	public FloraID typeId;
	public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

	public Flora.Category category;
	public FloorTileLayer.OccupierType occupierType;

#region Overrides
	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (FloraID)value;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(baseOffsets,     buffer, offset);
		offset = DataEncoder.Encode((int)category,     buffer, offset);
		offset = DataEncoder.Encode((int)occupierType, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		int value;
		offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
		offset = DataEncoder.Decode(out value, buffer, offset);
		category = (Flora.Category)value;
		offset = DataEncoder.Decode(out value, buffer, offset);
		occupierType = (FloorTileLayer.OccupierType)value;

		return base.Deserialise(buffer, offset);
	}
#endregion
}
