using System.Collections.Generic;

/// <summary>
/// One layer of a floor tile (land, water, ice, pier, bridge…) with four corner heights, the
/// entities that occupy it and the land route on it.
/// Corner indices: 0 = north-west, 1 = north-east, 2 = south-west, 3 = south-east (y grows north).
/// </summary>
public class FloorTileLayer
{
	/// <summary>
	/// LAND is 0: a Terrain_Type requirement with targetId 0 asks for land.
	/// </summary>
	public enum Type
	{
		LAND = 0,
		WATER,
		MARSH,
		ICE,
		PIER,
		BRIDGE,
		ROAD_BRIDGE,
		ROAD_BRIDGE_CONSTRUCTION,
		_NONE = 255,
	}

	/// <summary>
	/// HARD occupiers fill the layer alone; SEMI_HARD ones share it with other semi-hard ones;
	/// SOFT ones (e.g. grass) lie under anything.
	/// </summary>
	public enum OccupierType
	{
		HARD,
		SEMI_HARD,
		SOFT,
	}

	public enum LandRouteSetType
	{
		ADD_PATH,
	}

	public FloorIntVector2 coord;
	public FloorTile parentTile;
	public Type type;

	#region heights
	/// <summary>
	/// Confirmed corner heights of the layer's top surface.
	/// </summary>
	public int[] upperHeightData = new int[4];
	/// <summary>
	/// Corner heights of the layer's underside.
	/// </summary>
	public int[] lowerHeightData = new int[4];
	/// <summary>
	/// Corner heights as shown, which differ from upperHeightData while a sculpt is previewed.
	/// </summary>
	public int[] renderUpperHeightData = new int[4];
	/// <summary>
	/// Corner heights saved when a sculpt starts; every sculpt step is applied relative to them.
	/// </summary>
	public int[] storedHeightData = new int[4];
	public int storedTopHeight;
	public int storedLowHeight;

	/// <summary>
	/// Highest upper corner.
	/// </summary>
	public int topHeight
	{
		get { return Max(upperHeightData); }
	}

	/// <summary>
	/// Lowest upper corner.
	/// </summary>
	public int lowHeight
	{
		get { return Min(upperHeightData); }
	}

	/// <summary>
	/// Mean of the upper corners, rounded down.
	/// </summary>
	public int avgUpperHeight
	{
		get { return Sum(upperHeightData) / 4; }
	}

	/// <summary>
	/// Mean of the lower corners, rounded down.
	/// </summary>
	public int avgLowerHeight
	{
		get { return Sum(lowerHeightData) / 4; }
	}

	/// <summary>
	/// Difference between the highest and lowest upper corner.
	/// </summary>
	public float maxSlope
	{
		get { return Max(upperHeightData) - Min(upperHeightData); }
	}

	/// <summary>
	/// Clear height from this layer's top to the underside of the layer above; int.MaxValue when
	/// nothing is above.
	/// </summary>
	public int upperHeightLeeway
	{
		get { return layerAbove == null ? int.MaxValue : Min(layerAbove.lowerHeightData) - topHeight; }
	}

	static int Max(int[] values)
	{
		int result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] > result) result = values[i];
		}
		return result;
	}

	static int Min(int[] values)
	{
		int result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] < result) result = values[i];
		}
		return result;
	}

	static int Sum(int[] values)
	{
		int result = 0;
		for (int i = 0; i < values.Length; i++)
		{
			result += values[i];
		}
		return result;
	}

	/// <summary>
	/// Any corner under the sea.
	/// </summary>
	public bool IsBelowWater()
	{
		return lowHeight < FloorData.seaLevel;
	}

	/// <summary>
	/// Every corner under the sea.
	/// </summary>
	public bool IsFullyBelowSeaLevel()
	{
		return topHeight < FloorData.seaLevel;
	}

	/// <summary>
	/// Any corner at or under the sea.
	/// </summary>
	public bool IsBelowOrEqualSeaLevel()
	{
		return lowHeight <= FloorData.seaLevel;
	}
	#endregion

	#region occupiers
	public Entity occupier;
	/// <summary>
	/// Reserved by a placement that has not been built yet.
	/// </summary>
	public Entity preparedOccupier;
	public List<Entity> semiHardOccupiers = new List<Entity>();
	public List<Entity> softOccupiers = new List<Entity>();
	public Flag flag;
	public bool isPassable = true;

	public bool IsOccupied()
	{
		return occupier != null;
	}

	/// <summary>
	/// No hard and no semi-hard occupier.
	/// </summary>
	public bool IsUnoccupied()
	{
		return occupier == null && semiHardOccupiers.Count == 0;
	}

	public bool IsPreparedOccupied()
	{
		return preparedOccupier != null;
	}

	/// <summary>
	/// Any hard, semi-hard or soft occupier.
	/// </summary>
	public bool IsOccupiedIncSoft()
	{
		return occupier != null || semiHardOccupiers.Count > 0 || softOccupiers.Count > 0;
	}

	/// <summary>
	/// True when the hard occupier is a T, given in result.
	/// </summary>
	public bool HasOccupier<T>(out T result) where T : Entity
	{
		result = occupier as T;
		return result != null;
	}

	/// <summary>
	/// True when the hard occupier is a natural resource of that type.
	/// </summary>
	public bool HasOccupier(NaturalResourceID naturalResourceId)
	{
		return occupier is NaturalResource naturalResource && naturalResource.typeId == naturalResourceId;
	}

	/// <summary>
	/// True when a bridge occupies this layer in any way (hard, semi-hard or soft).
	/// </summary>
	public bool HasBridge(out Bridge bridge)
	{
		bridge = occupier as Bridge;
		if (bridge != null)
		{
			return true;
		}
		for (int i = 0; i < semiHardOccupiers.Count; i++)
		{
			bridge = semiHardOccupiers[i] as Bridge;
			if (bridge != null)
			{
				return true;
			}
		}
		for (int i = 0; i < softOccupiers.Count; i++)
		{
			bridge = softOccupiers[i] as Bridge;
			if (bridge != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The first soft, then semi-hard, occupier that is in the given set.
	/// </summary>
	public bool HasEnvironmentOccupier(HashSet<Entity> entities, out Entity environmentOccupier)
	{
		for (int i = 0; i < softOccupiers.Count; i++)
		{
			if (entities.Contains(softOccupiers[i]))
			{
				environmentOccupier = softOccupiers[i];
				return true;
			}
		}
		for (int i = 0; i < semiHardOccupiers.Count; i++)
		{
			if (entities.Contains(semiHardOccupiers[i]))
			{
				environmentOccupier = semiHardOccupiers[i];
				return true;
			}
		}
		environmentOccupier = null;
		return false;
	}

	public void SetIsPassable(bool isPassable)
	{
		this.isPassable = isPassable;
	}

	/// <summary>
	/// Shows or hides the soft and semi-hard occupiers, e.g. while the layer is being sculpted.
	/// </summary>
	public void SetEnvironmentOccupierVisibility(bool isVisible)
	{
		foreach (Entity entity in softOccupiers)
		{
			entity.GetRender()?.gameObject.SetActive(isVisible);
		}
		foreach (Entity entity in semiHardOccupiers)
		{
			entity.GetRender()?.gameObject.SetActive(isVisible);
		}
	}

	/// <summary>
	/// Destroys the occupiers whose entity type is in typeHash (flora only if its category is in
	/// floraCategoryHash).
	/// </summary>
	public void ClearAllOccupiers(HashSet<EntityInfo.Type> typeHash, HashSet<Flora.Category> floraCategoryHash)
	{
		List<Entity> entities = new List<Entity>(softOccupiers);
		entities.AddRange(semiHardOccupiers);
		if (occupier != null)
		{
			entities.Add(occupier);
		}
		foreach (Entity entity in entities)
		{
			if (!typeHash.Contains(entity.type))
			{
				continue;
			}
			if (entity is Flora flora)
			{
				if (floraCategoryHash.Contains(flora.GetInfo<FloraInfo>().category))
				{
					Game.instance.DestroyFlora(flora);
				}
			}
			else if (entity is NaturalResource naturalResource)
			{
				Game.instance.DestroyNaturalResource(naturalResource);
			}
			else if (entity is WaterContent waterContent)
			{
				Game.instance.DestroyWaterContent(waterContent);
			}
		}
	}

	/// <summary>
	/// Reserves clear height above the layer for what stands on it.
	/// </summary>
	public void SetHeightOccupation(int heightOccupation)
	{
		this.heightOccupation = heightOccupation;
	}

	public int heightOccupation;

	/// <summary>
	/// A track may be laid only on a layer nothing occupies or has reserved.
	/// </summary>
	public bool CanPlaceTrack()
	{
		return occupier == null && preparedOccupier == null;
	}

	/// <summary>
	/// After the layer's heights changed, the owner's buildings entered through it reassign their
	/// entrance flag.
	/// </summary>
	public void RecheckForSecondaryBuildingEntrances()
	{
		if (parentTile.owner != null)
		{
			parentTile.owner.RecheckBuildingTransportConnectionsFromLayer(this);
		}
	}
	#endregion

	#region land routes
	public List<LandRoute> roads = new List<LandRoute>();
	public LandRouteID landRouteTypeId = LandRouteID._None;
	public int landRouteNeighbourStatus;
	public int landRouteNeighbourRotation;
	/// <summary>
	/// Offsets to the previous and next tile of each path through this layer; null until a path
	/// joins it.
	/// </summary>
	public HashSet<FloorIntVector2> pathDirectionHash;

	public bool HasAnyLandRoutes()
	{
		return landRouteTypeId != LandRouteID._None || roads.Count > 0;
	}

	public int GetRoadCount()
	{
		return roads.Count;
	}

	public void AddRoad(LandRoute landRoute)
	{
		roads.Add(landRoute);
		landRouteTypeId = (LandRouteID)landRoute.byteTypeId;
	}

	/// <summary>
	/// Recomputes which joined neighbours carry a land route: bit d of landRouteNeighbourStatus is
	/// set for direction d (N, E, S, W); the rotation is that of the first such direction.
	/// </summary>
	public void RefreshLandRoute()
	{
		if (roads.Count > 0)
		{
			landRouteTypeId = (LandRouteID)roads[roads.Count - 1].byteTypeId;
		}
		landRouteNeighbourStatus = 0;
		landRouteNeighbourRotation = 0;
		if (!HasAnyLandRoutes())
		{
			return;
		}
		List<FloorIntVector2> directions = FloorIntVector2.GetDirections();
		for (int d = directions.Count; d-- > 0;)
		{
			FloorTile tile = Game.instance.floorData.GetFloorTile(coord + directions[d]);
			if (tile == null)
			{
				continue;
			}
			foreach (FloorTileLayer other in tile.layers)
			{
				if (other.HasAnyLandRoutes() && HasNeighbour(other))
				{
					landRouteNeighbourStatus |= 1 << d;
					landRouteNeighbourRotation = d;
				}
			}
		}
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
	}

	public void SetLandRoute(LandRouteID landRouteTypeId, LandRouteSetType landRouteSetType)
	{
		this.landRouteTypeId = landRouteTypeId;
	}

	/// <summary>
	/// Drops the preview of a route being drawn; this build keeps no drawing preview on layers.
	/// </summary>
	public void RemoveDrawingLandRoute()
	{
	}
	#endregion

	#region neighbours
	public FloorTileLayer layerAbove;
	public FloorTileLayer layerBelow;
	/// <summary>
	/// Directions in which this layer joins no neighbour, e.g. the closed sides of a pier.
	/// </summary>
	public List<FloorIntVector2> bannedNeighbourDirections = new List<FloorIntVector2>();

	public void AddBannedNeighbourDirection(FloorIntVector2 direction)
	{
		if (!bannedNeighbourDirections.Contains(direction))
		{
			bannedNeighbourDirections.Add(direction);
		}
	}

	/// <summary>
	/// The layers on the tiles north, east, south and west that this layer joins: their shared edge
	/// has the same two upper corner heights, both are water or both are not, and neither side bans
	/// that direction. The result list, when given, is cleared and filled.
	/// </summary>
	public List<FloorTileLayer> GetNeighbours(List<FloorTileLayer> result = null)
	{
		if (result == null)
		{
			result = new List<FloorTileLayer>();
		}
		else
		{
			result.Clear();
		}

		FloorData floorData = Game.instance.floorData;
		List<FloorIntVector2> directions = FloorIntVector2.GetDirections();
		for (int d = 0; d < directions.Count; d++)
		{
			FloorIntVector2 direction = directions[d];
			if (bannedNeighbourDirections.Contains(direction))
			{
				continue;
			}
			FloorTile tile = floorData.GetFloorTile(coord + direction);
			if (tile == null)
			{
				continue;
			}
			for (int i = 0, iLen = tile.layers.Count; i < iLen; i++)
			{
				FloorTileLayer other = tile.layers[i];
				if (IsJoinedTo(other, direction))
				{
					result.Add(other);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Whether the layer is one of GetNeighbours.
	/// </summary>
	public bool HasNeighbour(FloorTileLayer layer)
	{
		if (layer == null || layer == this)
		{
			return false;
		}
		FloorIntVector2 direction = layer.coord - coord;
		if (direction != FloorIntVector2.NORTH && direction != FloorIntVector2.EAST && direction != FloorIntVector2.SOUTH && direction != FloorIntVector2.WEST)
		{
			return false;
		}
		return !bannedNeighbourDirections.Contains(direction) && IsJoinedTo(layer, direction);
	}

	/// <summary>
	/// Adds the land layers of the tiles north, east, south and west, joined or not.
	/// </summary>
	public void GetNonConnectedTopLandNeighbours(List<FloorTileLayer> result)
	{
		FloorData floorData = Game.instance.floorData;
		List<FloorIntVector2> directions = FloorIntVector2.GetDirections();
		for (int d = 0; d < directions.Count; d++)
		{
			FloorTileLayer landLayer = floorData.GetLandLayer(coord + directions[d]);
			if (landLayer != null)
			{
				result.Add(landLayer);
			}
		}
	}

	/// <summary>
	/// other lies one step in direction from this layer; they join when the edge between them has
	/// the same corner heights on both sides.
	/// </summary>
	bool IsJoinedTo(FloorTileLayer other, FloorIntVector2 direction)
	{
		if ((type == Type.WATER) != (other.type == Type.WATER))
		{
			return false;
		}
		if (other.bannedNeighbourDirections.Contains(FloorIntVector2.Reverse(direction)))
		{
			return false;
		}
		// A layer being previewed (its heights stored) joins by its shown heights, so the preview's
		// neighbour checks see what it would join.
		int[] mine = isHeightStored ? renderUpperHeightData : upperHeightData;
		int[] theirs = other.isHeightStored ? other.renderUpperHeightData : other.upperHeightData;
		if (direction == FloorIntVector2.NORTH)
		{
			return mine[0] == theirs[2] && mine[1] == theirs[3];
		}
		if (direction == FloorIntVector2.EAST)
		{
			return mine[1] == theirs[0] && mine[3] == theirs[2];
		}
		if (direction == FloorIntVector2.SOUTH)
		{
			return mine[2] == theirs[0] && mine[3] == theirs[1];
		}
		if (direction == FloorIntVector2.WEST)
		{
			return mine[0] == theirs[1] && mine[2] == theirs[3];
		}
		return false;
	}

	public FloorTileLayerRef GetRef()
	{
		return new FloorTileLayerRef(this);
	}
	#endregion

	#region sculpting
	public bool CanSculpt()
	{
		string reason = "";
		return CanSculpt(ref reason);
	}

	/// <summary>
	/// Whether a player may sculpt this layer; on refusal reason says why.
	/// </summary>
	public bool CanSculpt(ref string reason)
	{
		if (type != Type.LAND || parentTile.HasLayer(Type.WATER))
		{
			reason = "Only dry land can be sculpted";
			return false;
		}
		if (parentTile.owner != Player.me)
		{
			reason = "Not your territory";
			return false;
		}
		// Buildings, flags, natural resources, tracks and structures other than custom fields hold their ground.
		if (occupier != null && (occupier.type == EntityInfo.Type.BUILDING || occupier.type == EntityInfo.Type.FLAG || occupier.type == EntityInfo.Type.NATURAL_RESOURCE || occupier.type == EntityInfo.Type.TRACK
			|| (occupier.type == EntityInfo.Type.STRUCTURE && ((Structure)occupier).typeId.ToInfo().category != Structure.Category.Custom_Field)))
		{
			reason = occupier.GetName() + " is in the way";
			return false;
		}
		if (HasAnyLandRoutes())
		{
			reason = "A road is in the way";
			return false;
		}
		return true;
	}

	public bool CanGodBlockSculpt()
	{
		string reason = "";
		return CanGodBlockSculpt(ref reason);
	}

	/// <summary>
	/// Whether the map editor may sculpt this layer; on refusal reason says why.
	/// </summary>
	public bool CanGodBlockSculpt(ref string reason)
	{
		// Soft and semi-hard occupiers (trees) move with the ground; a hard one holds it.
		if (occupier != null)
		{
			reason = occupier.GetName() + " is in the way";
			return false;
		}
		return true;
	}

	/// <summary>
	/// Whether the corner (or every corner for -1) may be moved to the height (-1: any height).
	/// </summary>
	public bool CanSetToHeight(int cornerIndex = -1, int height = -1, bool isGod = false)
	{
		if (isGod)
		{
			return true;
		}
		if (!CanSculpt())
		{
			return false;
		}
		for (int c = 0; height != -1 && c < 4; c++)
		{
			if ((cornerIndex == -1 || c == cornerIndex) && LimitCornerHeight(c, height) != height)
			{
				return false;
			}
		}
		return true;
	}

	public void StoreCurrentHeight(bool isPlayerSculpt = false)
	{
		System.Array.Copy(upperHeightData, storedHeightData, 4);
		storedTopHeight = topHeight;
		storedLowHeight = lowHeight;
		isHeightStored = true;
	}

	public void ClearStoredHeight()
	{
		System.Array.Copy(upperHeightData, storedHeightData, 4);
		isHeightStored = false;
	}

	public void ResetFromStoredHeight()
	{
		SetToStoredHeight();
	}

	public void SetToStoredHeight()
	{
		System.Array.Copy(storedHeightData, renderUpperHeightData, 4);
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
	}

	public void AdjustCornerHeightFromStored(int cornerIndex, int heightChange, bool isGod = false, bool isAutoTerrain = false)
	{
		int height = storedHeightData[cornerIndex] + heightChange;
		renderUpperHeightData[cornerIndex] = isGod ? height : LimitCornerHeight(cornerIndex, height);
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
	}

	public void AdjustCornerHeightFromStored(List<int> cornerIndices, List<int> heightChanges, bool isGod = false, bool isAutoTerrain = false)
	{
		for (int i = 0; i < cornerIndices.Count; i++)
		{
			AdjustCornerHeightFromStored(cornerIndices[i], heightChanges[i], isGod, isAutoTerrain);
		}
	}

	public void AdjustSideHeightFromStored(int sideIndex, int heightChange, bool isGod = false)
	{
		// Sides 0 N, 1 E, 2 W, 3 S and their corners.
		int[,] sideCorners = { { 0, 1 }, { 1, 3 }, { 0, 2 }, { 2, 3 } };
		AdjustCornerHeightFromStored(sideCorners[sideIndex, 0], heightChange, isGod);
		AdjustCornerHeightFromStored(sideCorners[sideIndex, 1], heightChange, isGod);
	}

	public void AdjustWholeHeightFromStored(int heightChange, bool isAlt = false, bool isGod = false, bool isAutoTerrain = false)
	{
		for (int c = 0; c < 4; c++)
		{
			AdjustCornerHeightFromStored(c, heightChange, isGod, isAutoTerrain);
		}
	}

	/// <summary>
	/// Sets every corner's shown height to height, and its confirmed height too unless a sculpt
	/// preview stored the heights.
	/// </summary>
	public void Flatten(int height, bool isAlt = false, bool isAutoTerrain = false)
	{
		for (int c = 0; c < 4; c++)
		{
			renderUpperHeightData[c] = height;
			if (!isHeightStored)
			{
				upperHeightData[c] = height;
			}
		}
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
	}

	/// <summary>
	/// Moves the whole tile to height, level.
	/// </summary>
	public void SetTileHeight(int height)
	{
		Flatten(height);
	}

	/// <summary>
	/// Sets the corner's confirmed and shown height (the map editor's forced flattening).
	/// </summary>
	public void SetCoreCornerHeight(int cornerIndex, int height, bool isForce)
	{
		upperHeightData[cornerIndex] = renderUpperHeightData[cornerIndex] = storedHeightData[cornerIndex] = height;
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
	}

	/// <summary>
	/// Makes the shown heights the layer's confirmed heights.
	/// </summary>
	public void ConfirmUpperHeights(bool isRefreshNeighbours = false, bool isForce = false)
	{
		System.Array.Copy(renderUpperHeightData, upperHeightData, 4);
		OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
		if (isRefreshNeighbours)
		{
			foreach (FloorTileLayer neighbour in GetNeighbours())
			{
				neighbour.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
			}
		}
	}

	/// <summary>
	/// Makes the given corner heights the layer's confirmed heights.
	/// </summary>
	public void ConfirmUpperHeights(int[] cornerHeights, bool isRefreshNeighbours = false)
	{
		System.Array.Copy(cornerHeights, renderUpperHeightData, 4);
		ConfirmUpperHeights(isRefreshNeighbours);
	}

	/// <summary>
	/// True between StoreCurrentHeight and ClearStoredHeight.
	/// </summary>
	bool isHeightStored;

	/// <summary>
	/// A player's corner stays within maxNeighbourCornerAdjust of the corners it meets on the
	/// neighbouring tiles' layers of its type (as they were when their sculpt started), or where it was.
	/// </summary>
	int LimitCornerHeight(int cornerIndex, int height)
	{
		int limit = Game.instance.codex.terrainInfo.maxNeighbourCornerAdjust;
		int low = int.MinValue, high = int.MaxValue;
		foreach (FloorIntVector2Corner corner in FloorIntVector2.GetNeighbourCorners(cornerIndex))
		{
			FloorTile tile = Game.instance.floorData.GetFloorTile(coord + corner.coord);
			if (tile != null && tile.TryGetLayer(type, out FloorTileLayer layer))
			{
				int neighbourHeight = layer.isHeightStored ? layer.storedHeightData[corner.cornerIndex] : layer.upperHeightData[corner.cornerIndex];
				low = System.Math.Max(low, neighbourHeight - limit);
				high = System.Math.Min(high, neighbourHeight + limit);
			}
		}
		int stored = isHeightStored ? storedHeightData[cornerIndex] : upperHeightData[cornerIndex];
		return System.Math.Min(System.Math.Max(height, System.Math.Min(low, stored)), System.Math.Max(high, stored));
	}

	/// <summary>
	/// Makes the current heights the layer's original heights, e.g. after levelling the
	/// headquarters.
	/// </summary>
	public void SetOriginalHeights()
	{
		System.Array.Copy(upperHeightData, originalHeightData, 4);
	}

	/// <summary>
	/// The layer's original corner heights (set by SetOriginalHeights).
	/// </summary>
	public int[] originalHeightData = new int[4];
	#endregion

	/// <summary>
	/// Tells the layer's render what changed.
	/// </summary>
	public void OnChanged(FloorTileLayerRender.RefreshTypes refreshType)
	{
		// The floor stand-in draws no layer meshes, so there is nothing to redraw.
	}

	#region Serialisation
	int ppOccupierUId, ppPreparedOccupierUId, ppFlagUId;
	int[] ppSemiHardOccupierUIds, ppSoftOccupierUIds, ppRoadUIds;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(type, buffer, offset);
		offset = DataEncoder.Encode(upperHeightData, buffer, offset);
		offset = DataEncoder.Encode(lowerHeightData, buffer, offset);
		offset = DataEncoder.Encode(storedHeightData, buffer, offset);
		offset = DataEncoder.Encode(originalHeightData, buffer, offset);
		offset = DataEncoder.Encode(storedTopHeight, buffer, offset);
		offset = DataEncoder.Encode(storedLowHeight, buffer, offset);
		offset = DataEncoder.Encode(isPassable, buffer, offset);
		offset = DataEncoder.Encode(heightOccupation, buffer, offset);
		offset = DataEncoder.Encode(landRouteTypeId, buffer, offset);
		offset = DataEncoder.Encode(landRouteNeighbourStatus, buffer, offset);
		offset = DataEncoder.Encode(landRouteNeighbourRotation, buffer, offset);
		offset = DataEncoder.EncodeList(pathDirectionHash != null ? new List<FloorIntVector2>(pathDirectionHash) : null, buffer, offset);
		offset = DataEncoder.EncodeList(bannedNeighbourDirections, buffer, offset);
		offset = DataEncoder.EncodeEntity(occupier, buffer, offset);
		offset = DataEncoder.EncodeEntity(preparedOccupier, buffer, offset);
		offset = DataEncoder.EncodeEntities(semiHardOccupiers, buffer, offset);
		offset = DataEncoder.EncodeEntities(softOccupiers, buffer, offset);
		offset = DataEncoder.EncodeEntity(flag, buffer, offset);
		return DataEncoder.EncodeEntities(roads, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out type, buffer, offset);
		offset = DataEncoder.Decode(out upperHeightData, buffer, offset);
		offset = DataEncoder.Decode(out lowerHeightData, buffer, offset);
		offset = DataEncoder.Decode(out storedHeightData, buffer, offset);
		offset = DataEncoder.Decode(out originalHeightData, buffer, offset);
		offset = DataEncoder.Decode(out storedTopHeight, buffer, offset);
		offset = DataEncoder.Decode(out storedLowHeight, buffer, offset);
		offset = DataEncoder.Decode(out isPassable, buffer, offset);
		offset = DataEncoder.Decode(out heightOccupation, buffer, offset);
		offset = DataEncoder.Decode(out landRouteTypeId, buffer, offset);
		offset = DataEncoder.Decode(out landRouteNeighbourStatus, buffer, offset);
		offset = DataEncoder.Decode(out landRouteNeighbourRotation, buffer, offset);
		offset = DataEncoder.DecodeList(out List<FloorIntVector2> pathDirections, buffer, offset);
		pathDirectionHash = pathDirections != null ? new HashSet<FloorIntVector2>(pathDirections) : null;
		offset = DataEncoder.DecodeList(out bannedNeighbourDirections, buffer, offset);
		offset = DataEncoder.Decode(out ppOccupierUId, buffer, offset);
		offset = DataEncoder.Decode(out ppPreparedOccupierUId, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppSemiHardOccupierUIds, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppSoftOccupierUIds, buffer, offset);
		offset = DataEncoder.Decode(out ppFlagUId, buffer, offset);
		return DataEncoder.DecodeEntities(out ppRoadUIds, buffer, offset);
	}

	/// <summary>
	/// Links the occupiers, flag and roads read as uids.
	/// </summary>
	public void OnPostDeserialise()
	{
		Game game = Game.instance;
		occupier = game.GetEntityByUId<Entity>(ppOccupierUId);
		preparedOccupier = game.GetEntityByUId<Entity>(ppPreparedOccupierUId);
		semiHardOccupiers = game.GetEntitiesByUIds<Entity>(ppSemiHardOccupierUIds);
		softOccupiers = game.GetEntitiesByUIds<Entity>(ppSoftOccupierUIds);
		flag = game.GetEntityByUId<Flag>(ppFlagUId);
		roads = game.GetEntitiesByUIds<LandRoute>(ppRoadUIds);
	}
	#endregion
}
