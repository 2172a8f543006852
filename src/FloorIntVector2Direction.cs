/// <summary>
/// An offset coordinate with a direction from it, e.g. a building entrance and the way its path
/// leaves.
/// </summary>
public class FloorIntVector2Direction
{
	public FloorIntVector2 coord;
	public FloorIntVector2 dir;
}
