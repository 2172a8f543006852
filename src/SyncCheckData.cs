/// <summary>
/// A sample of unit positions and item timestamps taken at one tick, compared between runs (or
/// machines) to detect a desync.
/// </summary>
public class SyncCheckData : ISerialisable
{
	public int[] unitUIds;
	public int[] unitPosXs;
	public int[] unitPosYs;
	public int[] itemUIds;
	public int[] itemLastCurrentStorageAddedTicks;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(unitUIds, buffer, offset);
		offset = DataEncoder.Encode(unitPosXs, buffer, offset);
		offset = DataEncoder.Encode(unitPosYs, buffer, offset);
		offset = DataEncoder.Encode(itemUIds, buffer, offset);
		offset = DataEncoder.Encode(itemLastCurrentStorageAddedTicks, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out unitUIds, buffer, offset);
		offset = DataEncoder.Decode(out unitPosXs, buffer, offset);
		offset = DataEncoder.Decode(out unitPosYs, buffer, offset);
		offset = DataEncoder.Decode(out itemUIds, buffer, offset);
		offset = DataEncoder.Decode(out itemLastCurrentStorageAddedTicks, buffer, offset);
		return offset;
	}
}
