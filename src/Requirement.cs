using System.Collections.Generic;

/// <summary>
/// A condition a placement must meet on a layer or for the player, e.g. a terrain type (targetId
/// holds a FloorTileLayer.Type) or a terrain category.
/// </summary>
public class Requirement : ISerialisable
{
	public enum Type
	{
		Terrain_Type,
		IsTerrainCategory,
		Mountain_Mine_Occupier,
		Is_Boosted_Tile,
	}

	public Type type;
	public int targetId;
	public int amount;

	/// <summary>
	/// Checks player-wide requirements; on failure fills validityResult.
	/// </summary>
	public static bool CheckRequirements(Player player, List<Requirement> requirements, ref ValidityResult validityResult)
	{
		// Every requirement type is about a layer, so there is nothing player-wide to fail.
		return true;
	}

	/// <summary>
	/// Checks the requirements against one layer; on failure fills validityResult.
	/// </summary>
	public static bool CheckRequirements(Player player, FloorTileLayer layer, List<Requirement> requirements, ref ValidityResult validityResult)
	{
		foreach (Requirement requirement in requirements)
		{
			ValidityResultType failure = ValidityResultType.None;
			switch (requirement.type)
			{
				case Type.Terrain_Type:
					// Land must be dry; another type (e.g. WATER) must be among the tile's layers.
					FloorTileLayer.Type terrainType = (FloorTileLayer.Type)requirement.targetId;
					if (terrainType == FloorTileLayer.Type.LAND ? layer.type != FloorTileLayer.Type.LAND : layer.type != terrainType && !layer.parentTile.HasLayer(terrainType))
					{
						failure = ValidityResultType.Incorrect_Land_Type;
					}
					else if (terrainType == FloorTileLayer.Type.LAND && layer.IsBelowWater())
					{
						failure = ValidityResultType.Below_Water;
					}
					break;
				case Type.IsTerrainCategory:
					// amount 0: must not be of the category; otherwise must be.
					if ((GetTerrainCategory(layer) == (TerrainCategory)requirement.targetId) != (requirement.amount != 0))
					{
						failure = ValidityResultType.Incorrect_Land_Type;
					}
					break;
				case Type.Mountain_Mine_Occupier:
					if (!(layer.occupier is MountainNaturalResourceMine))
					{
						failure = ValidityResultType.Incorrect_Land_Type;
					}
					break;
				case Type.Is_Boosted_Tile:
					List<Building> boostBuildings = ReusableData.GetBuildingList();
					player.GetProximityBoostBuildings(boostBuildings);
					if (!boostBuildings.Exists(_building => _building.GetDataComponent<BuildingProximityBoostData>(EntityDataComponent.TypeID.Building_Proximity_Boost).targetCoordHash.Contains(layer.coord)))
					{
						failure = ValidityResultType.Incorrect_Land_Type;
					}
					ReusableData.Release(boostBuildings);
					break;
			}
			if (failure != ValidityResultType.None)
			{
				validityResult.type = failure;
				validityResult.coord = layer.coord;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The category of the terrain band the layer's mean height falls in (default biome).
	/// </summary>
	public static TerrainCategory GetTerrainCategory(FloorTileLayer layer)
	{
		TerrainInfo terrainInfo = Game.instance.codex.terrainInfo;
		TerrainId terrainId = default(TerrainId);
		foreach (TerrainHeightBoundary boundary in terrainInfo.biomes[0].terrainHeightBoundaries)
		{
			if (layer.avgUpperHeight >= boundary.height + (boundary.addSeaHeight ? terrainInfo.seaLevel : 0))
			{
				terrainId = boundary.terrainId;
			}
		}
		TerrainDataInfo terrain = terrainInfo.terrains.Find(_terrain => _terrain.terrainId == terrainId);
		return terrain != null ? terrain.terrainCategory : default(TerrainCategory);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(type, buffer, offset);
		offset = DataEncoder.Encode(targetId, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out type, buffer, offset);
		offset = DataEncoder.Decode(out targetId, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		return offset;
	}
}
