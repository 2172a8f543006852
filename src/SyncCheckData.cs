/// <summary>
/// A sample of unit positions and item timestamps taken at one tick, compared between runs (or
/// machines) to detect a desync.
/// </summary>
public class SyncCheckData
{
	public int[] unitUIds;
	public int[] unitPosXs;
	public int[] unitPosYs;
	public int[] itemUIds;
	public int[] itemLastCurrentStorageAddedTicks;
}
