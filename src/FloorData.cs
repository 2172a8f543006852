using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The floor grid: tiles[width, height] of FloorTile, indexed [x, y]. World positions map x to x,
/// height to y and the floor's y to z.
/// </summary>
public class FloorData
{
	/// <summary>
	/// Water line height; heights below it are under the sea. Defaults match TerrainInfo.
	/// </summary>
	public static int seaLevel = 90;
	/// <summary>
	/// Clear height a unit needs above a layer to walk it.
	/// </summary>
	public static int unitHeightLeewayNeeded = 10;
	/// <summary>
	/// Steepest maxSlope a path or building may stand on.
	/// </summary>
	public static float maxPathSlope = 12;

	public int width;
	public int height;
	public FloorTile[,] tiles;
	/// <summary>
	/// Tiles read by the last load, waiting for their OnPostDeserialise.
	/// </summary>
	public List<FloorTile> loadedFloorTiles = new List<FloorTile>();

	#region lookups
	/// <summary>
	/// The tile at coord, or null off the map.
	/// </summary>
	public FloorTile GetFloorTile(FloorIntVector2 coord)
	{
		if (tiles == null || coord.x < 0 || coord.y < 0 || coord.x >= width || coord.y >= height)
		{
			return null;
		}
		return tiles[coord.x, coord.y];
	}

	/// <summary>
	/// The land layer at coord, or null off the map.
	/// </summary>
	public FloorTileLayer GetLandLayer(FloorIntVector2 coord)
	{
		FloorTile tile = GetFloorTile(coord);
		return tile != null ? tile.GetLandLayer() : null;
	}

	/// <summary>
	/// The top water layer at coord (the land layer where there is no water), or null off the map.
	/// </summary>
	public FloorTileLayer GetTopWaterLayer(FloorIntVector2 coord)
	{
		FloorTile tile = GetFloorTile(coord);
		return tile != null ? tile.GetTopWaterLayer() : null;
	}

	/// <summary>
	/// The highest layer at coord whose top is at or below the height, or null.
	/// </summary>
	public FloorTileLayer GetFloorTileLayerBelow(FloorIntVector2 coord, int height)
	{
		FloorTile tile = GetFloorTile(coord);
		if (tile == null)
		{
			return null;
		}
		FloorTileLayer result = null;
		for (int i = 0, iLen = tile.layers.Count; i < iLen; i++)
		{
			FloorTileLayer layer = tile.layers[i];
			if (layer.topHeight <= height && (result == null || layer.topHeight > result.topHeight))
			{
				result = layer;
			}
		}
		return result;
	}

	/// <summary>
	/// The tiles north, east, south and west of the tile that are on the map.
	/// </summary>
	public List<FloorTile> GetNeighbouringFloorTiles(FloorTile floorTile)
	{
		List<FloorTile> result = new List<FloorTile>();
		List<FloorIntVector2> directions = FloorIntVector2.GetDirections();
		for (int i = 0; i < directions.Count; i++)
		{
			FloorTile neighbour = GetFloorTile(floorTile.coord + directions[i]);
			if (neighbour != null)
			{
				result.Add(neighbour);
			}
		}
		return result;
	}

	/// <summary>
	/// The corner of the tile under a world position nearest to it (0 NW, 1 NE, 2 SW, 3 SE).
	/// </summary>
	public int GetCornerIndex(Vector3 position)
	{
		throw new System.NotImplementedException("issue 7");
	}

	/// <summary>
	/// The side of the tile under a world position nearest to it (0 N, 1 E, 2 W, 3 S).
	/// </summary>
	public int GetSideIndex(Vector3 position)
	{
		throw new System.NotImplementedException("issue 7");
	}
	#endregion

	#region placement
	public bool CanAdjustHeightForBuilding(Player player, BuildingInfo buildingInfo, FloorTileLayer mainFloorTileLayer, FloorIntVector2 rotation, bool isFlipped, int manualHeightChange, List<FloorTileLayerDirections> matchTrackLayerDirs, Building matchBuilding, ref ValidityResult validityResult)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void AdjustTerrainForDeployingStructures(Player player, List<BuildingBaseOffset> baseOffsets, bool isFlipped, FloorIntVector2 rotation, FloorTileLayer mainFloorTileLayer, bool isBypassVerify, bool isPreview, int heightChange, out int sharedHeight, ref List<FloorTileLayer> adjustedLayers)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public bool CanAdjustHeightForTrack(Player player, TrackInfo trackInfo, int height, FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, ref ValidityResult validityResult)
	{
		throw new System.NotImplementedException("issue 5");
	}

	public bool IsValidPathStartLayer(Player player, FloorTileLayer layer, TerritoryOwnershipRequirementType territoryOwnershipRequirementType, ref LandRoutePlacementError placementError)
	{
		throw new System.NotImplementedException("issue 4");
	}
	#endregion

	#region lifecycle
	public void OnPostGeneration()
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
	#endregion
}
