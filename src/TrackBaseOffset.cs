/// <summary>
/// One cell a track piece covers, relative to its start cell, with the height each corner rises
/// by (corner order 0 north-west, 1 north-east, 2 south-west, 3 south-east); heightChanges is
/// null for a flat cell.
/// </summary>
public class TrackBaseOffset : ISerialisable
{
	public FloorIntVector2 coord;
	public int[] heightChanges;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(coord, buffer, offset);

		int count = heightChanges != null ? heightChanges.Length : -1;
		offset = DataEncoder.Encode(count, buffer, offset);
		for(int i = 0; i < count; i++)
		{
			offset = DataEncoder.Encode(heightChanges[i], buffer, offset);
		}

		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj<FloorIntVector2>(out coord, buffer, offset);

		int count;
		offset = DataEncoder.Decode(out count, buffer, offset);
		heightChanges = count >= 0 ? new int[count] : null;
		for(int i = 0; i < count; i++)
		{
			offset = DataEncoder.Decode(out heightChanges[i], buffer, offset);
		}

		return offset;
	}
}
