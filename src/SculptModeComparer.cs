/*
 * Compares sculpt modes by value and hashes each to its underlying integer; a shared static
 * instance is provided for reuse.
 */
using System.Collections.Generic;


public class SculptModeComparer : IEqualityComparer<InputSculptState.SculptMode>
{
	public static SculptModeComparer instance = new SculptModeComparer();

    public bool Equals(InputSculptState.SculptMode x, InputSculptState.SculptMode y)
    {
        return x == y;
    }

    public int GetHashCode(InputSculptState.SculptMode x)
    {
        return (int)x;
    }
}
