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
		// Breadth first over joined, owned, free layers until one already carries a land route.
		Dictionary<FloorTileLayer, FloorTileLayer> previous = new Dictionary<FloorTileLayer, FloorTileLayer>() { { startLayer, null } };
		List<FloorTileLayer> front = new List<FloorTileLayer>() { startLayer };
		for (int step = 0; step < maxDistance && front.Count > 0; step++)
		{
			List<FloorTileLayer> next = new List<FloorTileLayer>();
			foreach (FloorTileLayer layer in front)
			{
				foreach (FloorTileLayer neighbour in layer.GetNeighbours())
				{
					if (previous.ContainsKey(neighbour) || excludedCoords.Contains(neighbour.coord) || ai.IsCoordReservationBlockingRoadPath(neighbour.coord) || neighbour.parentTile.owner != player)
					{
						continue;
					}
					previous[neighbour] = layer;
					if (neighbour.HasAnyLandRoutes())
					{
						List<FloorTileLayer> path = new List<FloorTileLayer>();
						for (FloorTileLayer l = neighbour; l != null; l = previous[l])
						{
							path.Insert(0, l);
						}
						return path;
					}
					if (neighbour.occupier == null)
					{
						next.Add(neighbour);
					}
				}
			}
			front = next;
		}
		return new List<FloorTileLayer>();
	}

	/// <summary>
	/// The layer on the coord reached from the start layer through joined layers within maxSteps,
	/// or null.
	/// </summary>
	public static FloorTileLayer FindConnectedFloorTileLayerByCoord(FloorTileLayer startLayer, FloorIntVector2 coord, int maxSteps)
	{
		HashSet<FloorTileLayer> visited = new HashSet<FloorTileLayer>() { startLayer };
		List<FloorTileLayer> front = new List<FloorTileLayer>() { startLayer };
		for (int step = 0; step <= maxSteps && front.Count > 0; step++)
		{
			List<FloorTileLayer> next = new List<FloorTileLayer>();
			foreach (FloorTileLayer layer in front)
			{
				if (layer.coord == coord)
				{
					return layer;
				}
				foreach (FloorTileLayer neighbour in layer.GetNeighbours())
				{
					if (visited.Add(neighbour))
					{
						next.Add(neighbour);
					}
				}
			}
			front = next;
		}
		return null;
	}
}
