using System.Collections.Generic;

/// <summary>
/// Searches over joined floor layers (see FloorTileLayer.GetNeighbours).
/// </summary>
public static class FloorTileLayerPathfinder
{
	/// <summary>
	/// The shortest path, at most maxDistance steps, from the start layer to a layer the player can
	/// join a path to, avoiding the excluded coords and the AI's reserved coords; empty when there
	/// is none.
	/// </summary>
	public static List<FloorTileLayer> CalculateNearestAvailablePath(Player player, AI2 ai, FloorTileLayer startLayer, int maxDistance, HashSet<FloorIntVector2> excludedCoords)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// The layer on the coord reached from the start layer through joined layers within maxSteps,
	/// or null.
	/// </summary>
	public static FloorTileLayer FindConnectedFloorTileLayerByCoord(FloorTileLayer startLayer, FloorIntVector2 coord, int maxSteps)
	{
		throw new System.NotImplementedException("issue 4");
	}
}
