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

	/// <summary>
	/// Sets the layer's corners to cornerHeights; a temporary adjustment changes only the shown
	/// heights.
	/// </summary>
	public void ApplyAdjustment(bool isTemporary)
	{
		System.Array.Copy(cornerHeights, layer.renderUpperHeightData, 4);
		if (!isTemporary)
		{
			System.Array.Copy(cornerHeights, layer.upperHeightData, 4);
		}
		layer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
	}
}
