// Stand-in for the game's presentation layer (a floor layer's mesh): only what a layer change asks it to redraw.
public class FloorTileLayerRender
{
	public enum RefreshTypes
	{
		FLOOR,
	}
}
