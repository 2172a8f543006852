/*
 * Drives terrain generation through HostRun scripts and checks the map left in
 * Game.instance.floorData: the same seed gives the same map, corner heights match between
 * neighbouring tiles, water lies over land below sea level, start positions have dry room around
 * them, land-mass ids follow islands, and touching entities are grouped. Generate runs the codex,
 * terrain and land-mass-id commands in that order and returns the floor data, which the next
 * Generate call replaces. Heights flattens every tile's upper corner heights into one list so
 * whole maps can be compared.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class TerrainTests
{
	static FloorData Generate(int seed, int playerCount = 2)
	{
		// Each player is an empty JSON object, so playerCount 2 yields "{},{}".
		string players = string.Join(",", Enumerable.Repeat("{}", playerCount));
		// The three commands run in order on a fixed 48 by 48 map: codex first, then terrain from
		// the seed, then the land-mass ids that LandMassIdsSeparateIslands checks.
		HostRun.Run("call Game GenerateLatestCodex true\ncall Game GenerateTerrain {\"seed\":" + seed + ",\"width\":48,\"height\":48,\"players\":[" + players + "]}\ncall Game OnProcessTerrainLandMassIDs\n");
		Assert.NotNull(Game.instance.floorData);
		return Game.instance.floorData;
	}

	static List<int> Heights(FloorData floorData)
	{
		List<int> heights = new List<int>();
		// Heights follow the iteration order of floorData.tiles, so two lists are equal only when
		// each tile has the same corners in the same place.
		foreach (FloorTile tile in floorData.tiles)
			heights.AddRange(tile.landLayer.upperHeightData);
		return heights;
	}

	[Fact]
	public void SameSeedGivesSameMapAnotherSeedAnother()
	{
		List<int> first = Heights(Generate(1));
		// The start list of the first map is read before the second Generate(1), so the next
		// comparison is against the earlier map's starts.
		List<FloorIntVector2> firstStarts = Game.instance.floorData.startCoords;
		Assert.Equal(first, Heights(Generate(1)));
		Assert.Equal(firstStarts, Game.instance.floorData.startCoords);
		// A different seed must change at least one corner height.
		Assert.NotEqual(first, Heights(Generate(2)));
	}

	[Fact]
	public void LandIsContinuousAndWaterCoversLandBelowSeaLevel()
	{
		FloorData floorData = Generate(3);
		int seaLevel = Game.instance.codex.terrainInfo.seaLevel;
		int waterTiles = 0;
		foreach (FloorTile tile in floorData.tiles)
		{
			FloorTileLayer land = tile.landLayer;
			Assert.Same(tile, land.parentTile);
			Assert.Equal(FloorTileLayer.Type.LAND, land.type);
			// Indices 1 and 3 form the east edge and must equal indices 0 and 2 of the eastern
			// neighbour, so the height map has no steps between tiles; off the map GetFloorTile
			// returns null and the check is skipped.
			FloorTile east = floorData.GetFloorTile(tile.coord + FloorIntVector2.EAST);
			if (east != null)
				Assert.True(land.upperHeightData[1] == east.landLayer.upperHeightData[0] && land.upperHeightData[3] == east.landLayer.upperHeightData[2]);
			FloorTile north = floorData.GetFloorTile(tile.coord + FloorIntVector2.NORTH);
			// Indices 0 and 1 form the north edge and meet indices 2 and 3 of the northern
			// neighbour.
			if (north != null)
				Assert.True(land.upperHeightData[0] == north.landLayer.upperHeightData[2] && land.upperHeightData[1] == north.landLayer.upperHeightData[3]);
			FloorTileLayer top = tile.GetTopWaterLayer();
			// A submerged tile has a WATER top layer lying flat at sea level on all four corners,
			// linked both ways with the land layer.
			if (land.IsBelowWater())
			{
				waterTiles++;
				Assert.Equal(FloorTileLayer.Type.WATER, top.type);
				Assert.Equal(new[] { seaLevel, seaLevel, seaLevel, seaLevel }, top.upperHeightData);
				Assert.Same(land, top.layerBelow);
				Assert.Same(top, land.layerAbove);
			}
			else
			{
				// A dry tile holds only its land layer, which is then also its top water layer.
				Assert.Same(land, top);
				Assert.Single(tile.layers);
			}
		}
		// Seed 3 must give at least one water tile and at least one dry tile.
		Assert.InRange(waterTiles, 1, floorData.width * floorData.height - 1);
	}

	[Fact]
	public void StartCoordsAreDistinctOnDryLandWithRoomAround()
	{
		FloorData floorData = Generate(4, 4);
		Assert.Equal(4, floorData.startCoords.Count);
		Assert.Equal(4, new HashSet<FloorIntVector2>(floorData.startCoords).Count);
		foreach (FloorIntVector2 start in floorData.startCoords)
		{
			// Every tile in the 7 by 7 square around a start (offsets -3 to 3) must exist and lie
			// above sea level, so a start is at least three tiles from the map edge and from
			// water.
			for (int x = -3; x <= 3; x++)
			{
				for (int y = -3; y <= 3; y++)
				{
					FloorTile tile = floorData.GetFloorTile(start + new FloorIntVector2(x, y));
					Assert.NotNull(tile);
					Assert.False(tile.landLayer.IsBelowOrEqualSeaLevel());
				}
			}
		}
	}

	[Fact]
	public void LandMassIdsSeparateIslands()
	{
		FloorData floorData = Generate(2);
		HashSet<int> ids = new HashSet<int>();
		foreach (FloorTile tile in floorData.tiles)
		{
			bool isWater = tile.HasLayer(FloorTileLayer.Type.WATER);
			// Water tiles carry landMassId -1 and dry tiles never do.
			Assert.Equal(isWater, tile.landMassId == -1);
			ids.Add(tile.landMassId);
			foreach (FloorTile neighbour in floorData.GetNeighbouringFloorTiles(tile))
			{
				// Two dry neighbours must share an id, so one id covers a whole connected land
				// mass.
				if (!isWater && !neighbour.HasLayer(FloorTileLayer.Type.WATER))
					Assert.Equal(tile.landMassId, neighbour.landMassId);
			}
		}
		// The ids include -1 for water, so three distinct values means at least two separate land
		// masses.
		Assert.True(ids.Count >= 3, "seed 2 has at least two islands and water");
	}

	static NaturalResource Resource(NaturalResourceID typeId, int x, int y)
	{
		// The resource occupies the land layer at (x, y) and is added to
		// Game.instance.naturalResources, the list the group pass reads.
		NaturalResource resource = new NaturalResource() { typeId = typeId, occupierData = new EntityOccupierData() { mainBaseLayer = Game.instance.floorData.GetLandLayer(new FloorIntVector2(x, y)) } };
		Game.instance.naturalResources.Add(resource);
		return resource;
	}

	[Fact]
	public void TouchingEntitiesOfOneTypeFormAGroup()
	{
		Generate(1);
		// With only generated terrain and no placed entities, grouping must produce no groups.
		HostRun.Run("call Game OnProcessNaturalResourceGroups\ncall Game OnProcessWaterContentGroups\n", false);
		Assert.Empty(Game.instance.naturalResourceGroups);
		Assert.Empty(Game.instance.waterContentGroups);

		// a, b and c chain through edge-adjacent tiles (10,10), (11,10) and (11,11); the ore at
		// (12,11) touches c but differs in type; apart stands alone at (20,20).
		NaturalResource a = Resource(NaturalResourceID.Stone, 10, 10), b = Resource(NaturalResourceID.Stone, 11, 10), c = Resource(NaturalResourceID.Stone, 11, 11);
		NaturalResource ore = Resource(NaturalResourceID.Iron_Ore, 12, 11), apart = Resource(NaturalResourceID.Stone, 20, 20);
		WaterContent fish = new WaterContent() { typeId = WaterContentID.Fish, occupierData = new EntityOccupierData() { mainBaseLayer = Game.instance.floorData.GetTopWaterLayer(new FloorIntVector2(5, 5)) } };
		// The first fish spans (5,5) and (6,5) through an additional base layer, so the fish at
		// (7,5) touches it only through that extra layer.
		fish.occupierData.additionalBaseLayers.Add(Game.instance.floorData.GetTopWaterLayer(new FloorIntVector2(6, 5)));
		WaterContent fish2 = new WaterContent() { typeId = WaterContentID.Fish, occupierData = new EntityOccupierData() { mainBaseLayer = Game.instance.floorData.GetTopWaterLayer(new FloorIntVector2(7, 5)) } };
		Game.instance.waterContents.AddRange(new[] { fish, fish2 });
		HostRun.Run("call Game OnProcessNaturalResourceGroups\ncall Game OnProcessWaterContentGroups\n", false);

		List<NaturalResourceGroup> groups = Game.instance.naturalResourceGroups;
		// Three groups are expected in this order: the stone chain, the ore alone and the lone
		// stone, so touching a different type does not merge groups.
		Assert.Equal(3, groups.Count);
		Assert.Equal(new[] { a, b, c }, groups[0].naturalResources.ToArray());
		Assert.Equal(NaturalResourceID.Iron_Ore, groups[1].typeId);
		Assert.Equal(new[] { ore }, groups[1].naturalResources.ToArray());
		Assert.Equal(new[] { apart }, groups[2].naturalResources.ToArray());
		// Groups are also indexed by their id in naturalResourceGroupDict.
		Assert.Same(groups[2], Game.instance.naturalResourceGroupDict[groups[2].id]);
		Assert.Equal(new[] { fish, fish2 }, Assert.Single(Game.instance.waterContentGroups).waterContents.ToArray());
	}
}
