using System.Collections.Generic;

/// <summary>
/// A group of touching water contents (e.g. one shoal of fish), made after generation or load.
/// </summary>
public class WaterContentGroup : ISerialisable
{
	public int id;
	int[] ppMemberUIds;
	public WaterContentID typeId;
	public List<WaterContent> waterContents = new List<WaterContent>();

	public void OnPostDeserialise()
	{
		waterContents = Game.instance.GetEntitiesByUIds<WaterContent>(ppMemberUIds);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(id, buffer, offset);
		offset = DataEncoder.Encode(typeId, buffer, offset);
		return DataEncoder.EncodeEntities(waterContents, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out id, buffer, offset);
		offset = DataEncoder.Decode(out typeId, buffer, offset);
		return DataEncoder.DecodeEntities(out ppMemberUIds, buffer, offset);
	}
}
