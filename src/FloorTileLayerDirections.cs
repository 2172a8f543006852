using System.Collections.Generic;

/// <summary>
/// A layer with the set of directions accepted on it, e.g. the track rotations a train station
/// platform layer matches.
/// </summary>
public class FloorTileLayerDirections
{
	public FloorTileLayer layer;
	public HashSet<FloorIntVector2> dirHash;
}
