/// <summary>
/// One corner of one layer, e.g. a corner caught by a vertex sculpt.
/// </summary>
public class FloorTileLayerCorner
{
	public FloorTileLayer layer;
	public int cornerIndex;

	public FloorTileLayerCorner(FloorTileLayer layer, int cornerIndex)
	{
		this.layer = layer;
		this.cornerIndex = cornerIndex;
	}
}
