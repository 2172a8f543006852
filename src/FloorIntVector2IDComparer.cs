using System.Collections.Generic;

/// <summary>
/// Compares coordinates by value without boxing, for hash sets and dictionaries keyed by coord.
/// </summary>
public class FloorIntVector2IDComparer : IEqualityComparer<FloorIntVector2>
{
	public static readonly FloorIntVector2IDComparer instance = new FloorIntVector2IDComparer();

	public bool Equals(FloorIntVector2 a, FloorIntVector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public int GetHashCode(FloorIntVector2 v)
	{
		return v.GetHashCode();
	}
}
