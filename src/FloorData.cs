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
	/// <summary>
	/// A generated map's start location of each player, in the order of the player specs.
	/// </summary>
	public List<FloorIntVector2> startCoords = new List<FloorIntVector2>();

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
		float fx = position.x - Mathf.FloorToInt(position.x), fy = position.z - Mathf.FloorToInt(position.z);
		return (fy >= 0.5f ? 0 : 2) + (fx >= 0.5f ? 1 : 0);
	}

	/// <summary>
	/// The side of the tile under a world position nearest to it (0 N, 1 E, 2 W, 3 S).
	/// </summary>
	public int GetSideIndex(Vector3 position)
	{
		float fx = position.x - Mathf.FloorToInt(position.x), fy = position.z - Mathf.FloorToInt(position.z);
		// Distances to the north, east, west and south edges.
		float[] distances = { 1f - fy, 1f - fx, fx, fy };
		int side = 0;
		for (int i = 1; i < 4; i++)
		{
			if (distances[i] < distances[side])
			{
				side = i;
			}
		}
		return side;
	}
	#endregion

	#region placement
	/// <summary>
	/// Collects in validityResult.layerAdjustments the changes that level the building's occupied
	/// land offsets (those without a terrain requirement) to one height: the matched building's, a
	/// matched platform's + 2, or else their mean corner height, plus manualHeightChange. The land
	/// layers sharing those corners move with them so the ground stays joined. A null player (the
	/// headquarters) levels without the adjust, owner and slope limits.
	/// </summary>
	public bool CanAdjustHeightForBuilding(Player player, BuildingInfo buildingInfo, FloorTileLayer mainFloorTileLayer, FloorIntVector2 rotation, bool isFlipped, int manualHeightChange, List<FloorTileLayerDirections> matchTrackLayerDirs, Building matchBuilding, ref ValidityResult validityResult)
	{
		validityResult.layerAdjustments.Clear();
		List<FloorTileLayer> levelLayers = ReusableData.GetLayerList();
		int height = -1;
		int sum = 0;
		foreach (BuildingBaseOffset offset in buildingInfo.baseOffsets)
		{
			if ((!offset.isOccupy && !offset.doesNeedUnoccupied) || offset.requirements.Exists(_req => _req.type == Requirement.Type.Terrain_Type))
			{
				continue;
			}
			FloorIntVector2 coord = offset.coord;
			if (isFlipped)
			{
				coord.Flip();
			}
			coord.Rotate(rotation.ToRotationInt());
			FloorTileLayer layer = GetLandLayer(mainFloorTileLayer.coord + coord - rotation);
			if (layer == null)
			{
				ReusableData.Release(levelLayers);
				validityResult.type = ValidityResultType.Off_Map;
				return false;
			}
			// A matched platform track keeps its layer; the building takes the platform height.
			if (offset.isPlatformTrack && matchTrackLayerDirs != null && layer.HasOccupier(out Track track))
			{
				FloorTileLayerDirections match = matchTrackLayerDirs.Find(_dirs => _dirs.dirHash.Contains(track.occupierData.rotation));
				if (match != null)
				{
					height = match.layer.avgUpperHeight + 2;
					continue;
				}
			}
			levelLayers.Add(layer);
			for (int c = 0; c < 4; c++)
			{
				sum += layer.upperHeightData[c];
			}
		}
		if (levelLayers.Count == 0)
		{
			ReusableData.Release(levelLayers);
			return true;
		}
		if (matchBuilding != null)
		{
			height = matchBuilding.occupierData.mainBaseLayer.avgUpperHeight;
		}
		if (height < 0)
		{
			height = (sum + levelLayers.Count * 2) / (levelLayers.Count * 4);
		}
		height += manualHeightChange;
		validityResult.resultHeight = height;

		bool isValid = height >= seaLevel;
		if (!isValid)
		{
			validityResult.type = ValidityResultType.Below_Water;
		}
		for (int i = 0; i < levelLayers.Count && isValid; i++)
		{
			for (int c = 0; c < 4 && isValid; c++)
			{
				isValid = AddVertexAdjustment(player, GetCornerVertex(levelLayers[i].coord, c), height, validityResult.layerAdjustments, levelLayers);
			}
		}
		if (!isValid && validityResult.type == ValidityResultType.None)
		{
			validityResult.type = ValidityResultType.Cannot_Adjust_Tiles;
		}
		// Ground around the building may only be tilted so far.
		if (isValid && player != null)
		{
			foreach (LayerAdjustment adjustment in validityResult.layerAdjustments)
			{
				if (!levelLayers.Contains(adjustment.layer) && GetSlope(adjustment.cornerHeights) > Game.instance.codex.terrainInfo.maxBuildingSlope)
				{
					validityResult.type = ValidityResultType.Too_Steep;
					validityResult.coord = adjustment.layer.coord;
					isValid = false;
					break;
				}
			}
		}
		if (!isValid)
		{
			validityResult.layerAdjustments.Clear();
		}
		ReusableData.Release(levelLayers);
		return isValid;
	}

	/// <summary>
	/// Flattens the structure's land offsets to their mean height plus heightChange (given in
	/// sharedHeight) and adds the changed layers to adjustedLayers; a preview stores each layer's
	/// height first and changes only what is shown.
	/// </summary>
	public void AdjustTerrainForDeployingStructures(Player player, List<BuildingBaseOffset> baseOffsets, bool isFlipped, FloorIntVector2 rotation, FloorTileLayer mainFloorTileLayer, bool isBypassVerify, bool isPreview, int heightChange, out int sharedHeight, ref List<FloorTileLayer> adjustedLayers)
	{
		List<FloorTileLayer> levelLayers = ReusableData.GetLayerList();
		int sum = 0;
		foreach (BuildingBaseOffset offset in baseOffsets)
		{
			FloorIntVector2 coord = isFlipped ? FloorIntVector2.Flip(offset.coord) : offset.coord;
			FloorTileLayer layer = GetLandLayer(mainFloorTileLayer.coord + FloorIntVector2.Rotate(coord, rotation.ToRotationInt()));
			if (layer != null && !offset.requirements.Exists(_req => _req.type == Requirement.Type.Terrain_Type))
			{
				levelLayers.Add(layer);
				for (int c = 0; c < 4; c++)
				{
					sum += layer.upperHeightData[c];
				}
			}
		}
		sharedHeight = levelLayers.Count == 0 ? mainFloorTileLayer.avgUpperHeight : (sum + levelLayers.Count * 2) / (levelLayers.Count * 4) + heightChange;
		List<LayerAdjustment> adjustments = new List<LayerAdjustment>();
		bool isValid = true;
		for (int i = 0; i < levelLayers.Count && isValid; i++)
		{
			for (int c = 0; c < 4 && isValid; c++)
			{
				isValid = AddVertexAdjustment(isBypassVerify ? null : player, GetCornerVertex(levelLayers[i].coord, c), sharedHeight, adjustments, levelLayers);
			}
		}
		ReusableData.Release(levelLayers);
		if (!isValid)
		{
			return;
		}
		foreach (LayerAdjustment adjustment in adjustments)
		{
			if (isPreview)
			{
				adjustment.layer.StoreCurrentHeight();
			}
			adjustment.isBypassVerify = isBypassVerify;
			adjustment.ApplyAdjustment(isPreview);
			adjustedLayers.Add(adjustment.layer);
		}
	}

	/// <summary>
	/// The grid point at corner cornerIndex of the tile: tile (x, y) spans points (x, y) (its
	/// south-west corner) to (x + 1, y + 1).
	/// </summary>
	public static FloorIntVector2 GetCornerVertex(FloorIntVector2 tileCoord, int cornerIndex)
	{
		return new FloorIntVector2(tileCoord.x + (cornerIndex == 1 || cornerIndex == 3 ? 1 : 0), tileCoord.y + (cornerIndex < 2 ? 1 : 0));
	}

	public static float GetSlope(int[] cornerHeights)
	{
		int max = cornerHeights[0], min = cornerHeights[0];
		for (int i = 1; i < 4; i++)
		{
			max = System.Math.Max(max, cornerHeights[i]);
			min = System.Math.Min(min, cornerHeights[i]);
		}
		return max - min;
	}

	/// <summary>
	/// Adds to adjustments the move of every land layer corner at the grid point to height. With a
	/// player, false when a corner would move more than maxAdjustFromCoreHeight, or a corner of
	/// another player's tile or of a building outside the levelled layers would move.
	/// </summary>
	public bool AddVertexAdjustment(Player player, FloorIntVector2 vertex, int height, List<LayerAdjustment> adjustments, List<FloorTileLayer> levelLayers)
	{
		for (int c = 0; c < 4; c++)
		{
			FloorTileLayer layer = GetLandLayer(new FloorIntVector2(vertex.x - (c == 1 || c == 3 ? 1 : 0), vertex.y - (c < 2 ? 1 : 0)));
			if (layer == null)
			{
				continue;
			}
			LayerAdjustment adjustment = adjustments.Find(_adj => _adj.layer == layer);
			int current = adjustment != null ? adjustment.cornerHeights[c] : layer.upperHeightData[c];
			if (current == height)
			{
				continue;
			}
			if (!levelLayers.Contains(layer) && layer.occupier is Building)
			{
				return false;
			}
			if (player != null && (System.Math.Abs(layer.upperHeightData[c] - height) > Game.instance.codex.terrainInfo.maxAdjustFromCoreHeight || (layer.parentTile.owner != null && layer.parentTile.owner != player)))
			{
				return false;
			}
			if (adjustment == null)
			{
				adjustment = new LayerAdjustment() { layer = layer, cornerHeights = (int[])layer.upperHeightData.Clone() };
				adjustments.Add(adjustment);
			}
			adjustment.cornerHeights[c] = height;
		}
		return true;
	}

	/// <summary>
	/// Collects in validityResult.layerAdjustments the changes that set each land layer under the
	/// track to height plus its offset's (rotated) corner rises; the land layers sharing those
	/// corners move with them. False (Cannot_Adjust_Tiles) when a corner may not move or another
	/// track's layer would.
	/// </summary>
	public bool CanAdjustHeightForTrack(Player player, TrackInfo trackInfo, int height, FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, ref ValidityResult validityResult)
	{
		validityResult.layerAdjustments.Clear();
		List<FloorTileLayer> trackLayers = ReusableData.GetLayerList();
		List<int[]> trackHeights = new List<int[]>();
		foreach (TrackBaseOffset offset in trackInfo.baseOffsets)
		{
			FloorTileLayer layer = GetLandLayer(mainBaseLayer.coord + FloorIntVector2.Rotate(offset.coord, rotation.ToRotationInt()));
			if (layer != null)
			{
				trackLayers.Add(layer);
				trackHeights.Add(FloorIntVector2.RotateCorners(offset.heightChanges ?? new int[4], rotation));
			}
		}
		bool isValid = true;
		for (int i = 0; i < trackLayers.Count && isValid; i++)
		{
			for (int c = 0; c < 4 && isValid; c++)
			{
				isValid = AddVertexAdjustment(player, GetCornerVertex(trackLayers[i].coord, c), height + trackHeights[i][c], validityResult.layerAdjustments, trackLayers);
			}
		}
		if (isValid)
		{
			isValid = !validityResult.layerAdjustments.Exists(_adj => !trackLayers.Contains(_adj.layer) && _adj.layer.occupier is Track);
		}
		if (!isValid)
		{
			validityResult.type = ValidityResultType.Cannot_Adjust_Tiles;
			validityResult.layerAdjustments.Clear();
		}
		ReusableData.Release(trackLayers);
		return isValid;
	}

	/// <summary>
	/// Whether a path may start on the layer: dry land (or a road bridge) whose owner the
	/// requirement type accepts.
	/// </summary>
	public bool IsValidPathStartLayer(Player player, FloorTileLayer layer, TerritoryOwnershipRequirementType territoryOwnershipRequirementType, ref LandRoutePlacementError placementError)
	{
		placementError = LandRoutePlacementError.None;
		if ((layer.type != FloorTileLayer.Type.LAND && layer.type != FloorTileLayer.Type.ROAD_BRIDGE) || layer.IsBelowWater())
		{
			return false;
		}
		Player owner = layer.parentTile.owner;
		switch (territoryOwnershipRequirementType)
		{
			case TerritoryOwnershipRequirementType.PlayerOwned:
			case TerritoryOwnershipRequirementType.PlayerOwnerOnly:
				return owner == player;
			case TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned:
				return owner == player || owner == null;
		}
		return true;
	}
	#endregion

	#region lifecycle
	/// <summary>
	/// Shows every layer at its confirmed heights once generation (and any levelling for the players) is done.
	/// </summary>
	public void OnPostGeneration()
	{
		foreach (FloorTile tile in tiles)
		{
			foreach (FloorTileLayer layer in tile.layers)
			{
				layer.renderUpperHeightData = (int[])layer.upperHeightData.Clone();
				// What a sculpt reset returns to.
				layer.SetOriginalHeights();
			}
		}
		Debug.LogFormat("FloorData.OnPostGeneration {0}x{1}", width, height);
	}

	public void OnPostDeserialise()
	{
		// Layers show their confirmed heights.
		foreach (FloorTile tile in tiles)
		{
			foreach (FloorTileLayer layer in tile.layers)
				layer.renderUpperHeightData = (int[])layer.upperHeightData.Clone();
		}
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(width, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		foreach (FloorTile tile in tiles)
			offset = tile.Serialise(buffer, offset);
		return DataEncoder.EncodeList(startCoords, buffer, offset);
	}

	/// <summary>
	/// Reads the tiles Serialise wrote into loadedFloorTiles, to be linked by their OnPostDeserialise.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out width, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		tiles = new FloorTile[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				tiles[x, y] = new FloorTile() { coord = new FloorIntVector2(x, y) };
				offset = tiles[x, y].Deserialise(buffer, offset);
				loadedFloorTiles.Add(tiles[x, y]);
			}
		}
		return DataEncoder.DecodeList(out startCoords, buffer, offset);
	}
	#endregion
}
