/// <summary>
/// The four corner heights a sculpt gives one layer, with a reference that finds the layer again
/// when the command is processed.
/// </summary>
public class FloorTileLayerHeightRef
{
	public FloorTileLayerRef layerRef;
	public int[] cornerHeights;
}
