/// <summary>
/// A corner of a tile given as an offset from another tile and the corner index on the offset tile.
/// </summary>
public class FloorIntVector2Corner
{
	public FloorIntVector2 coord;
	public int cornerIndex;

	public FloorIntVector2Corner(FloorIntVector2 coord, int cornerIndex)
	{
		this.coord = coord;
		this.cornerIndex = cornerIndex;
	}
}
