/// <summary>
/// A pending change of one layer's corner heights, collected while checking a placement and
/// applied once the placement goes ahead.
/// </summary>
public class LayerAdjustment
{
	public FloorTileLayer layer;
	/// <summary>
	/// When set, the adjustment is applied without being checked again.
	/// </summary>
	public bool isBypassVerify;
	public int[] cornerHeights;

	public void ApplyAdjustment(bool isTemporary)
	{
		throw new System.NotImplementedException("issue 4");
	}
}
