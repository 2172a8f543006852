using System.Collections.Generic;

/// <summary>
/// A kind of water content (a fish shoal): the cells of water it covers, relative to its main
/// cell.
/// </summary>
public class WaterContentInfo : EntityInfo
{
	public WaterContentID typeId;
	public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

#region Overrides
	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (WaterContentID)value;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
#endregion
}
