/// <summary>
/// A tree field: growthTime is the ticks from planting to fully grown.
/// </summary>
public class TreeFieldInfo : StructureInfo
{
	public int growthTime;
}
