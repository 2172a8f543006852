/*
 * xUnit tests that start a fresh two-player 40 by 40 game through a host command, then work
 * directly on the static Game.instance. They place and destroy tracks, flora, resources, fish,
 * ice, animals, projectiles, boats, stations and trains, and check occupancy, validity result
 * codes and entity registries. Shared helpers find a free run of owned, dry, gently sloped land
 * and build a station with platform tracks behind it. Two tests round-trip a boat or a train
 * through save and load, which replaces Game.instance, so helpers read the instance fresh on every
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Starts a random game with seed 1 on a 40 by 40 floor, listing player A first and then player
	/// B, who is marked as AI.
	/// </summary>
	const string NewGame = "call CoreManager PlayRandomGameCo {\"seed\":1,\"width\":40,\"height\":40,\"players\":[{\"name\":\"A\"},{\"name\":\"B\",\"isAI\":true}]} \"\" false [] false\n";

	static Game StartGame()
	{
		// The instance is read only after the command has run, so the caller gets the game that
		// this command made.
		HostRun.Run(NewGame);
		return Game.instance;
	}

	/// <summary>
	/// Reads through Game.instance on every call, so after a load it resolves into the loaded game
	/// rather than the old one.
	/// </summary>
	static Player P(int i) => Game.instance.playerManager.players[i];

	/// <summary>
	/// Returns the first run of n east-adjacent land layers, found by scanning x outward and y
	/// across, whose layers are all owned by player, unoccupied, free of land routes, not below
	/// water and of max slope at most 2. It returns null if no run qualifies. With width 40 and n
	/// 3, x runs 0 to 36, so the last run checked covers x 36 to 38.
	/// </summary>
	static List<FloorTileLayer> FindRow(Player player, int n, System.Func<List<FloorTileLayer>, bool> isFit = null)
	{
		Game game = Game.instance;
		for (int x = 0; x < game.floorData.width - n; x++)
			for (int y = 0; y < game.floorData.height; y++)
			{
				List<FloorTileLayer> row = Enumerable.Range(0, n).Select(i => game.floorData.GetLandLayer(new FloorIntVector2(x + i, y))).ToList();
				// isFit is evaluated only after every per-layer test passes, so callers can put
				// costlier placement checks in it.
				if (row.All(l => l.parentTile.owner == player && l.occupier == null && !l.HasAnyLandRoutes() && !l.IsBelowWater() && l.maxSlope <= 2) && (isFit == null || isFit(row)))
					return row;
			}
		return null;
	}

	/// <summary>
	/// Always validates for player 0 facing east; result is passed by ref so callers can read the
	/// failure type and entity afterwards.
	/// </summary>
	static bool TrackValid(TrackID id, FloorTileLayer layer, int height, Track source, ref ValidityResult result)
		=> Game.instance.IsValidTrackPosition(P(0), id, FloorIntVector2.EAST, source, height, layer, false, ref result);

	[Fact]
	public void TracksAreLaidLevelJoinedAndDestroyed()
	{
		Game game = StartGame();
		List<FloorTileLayer> row = FindRow(P(0), 3);
		// The row's first layer sets the height, and creating the track flattens all four upper
		// corners of its layer to it.
		int height = row[0].avgUpperHeight;
		ValidityResult result = new ValidityResult();
		Assert.True(TrackValid(TrackID.STANDARD, row[0], height, null, ref result), result.GetDescription());
		Track first = game.CreateTrack(TrackID.STANDARD, P(0), row[0], FloorIntVector2.EAST, height, TrackLandMode.Land, null);
		Assert.Same(first, row[0].occupier);
		Assert.All(row[0].upperHeightData, h => Assert.Equal(height, h));
		Assert.Same(row[0], first.GetEndLayer());

		Assert.True(TrackValid(TrackID.SLOPE, row[1], height, first, ref result), result.GetDescription());
		Track slope = game.CreateTrack(TrackID.SLOPE, P(0), row[1], FloorIntVector2.EAST, height, TrackLandMode.Land, first);
		// The slope rises on its east side, the way it faces.
		Assert.Equal(new[] { height, height + 2, height, height + 2 }, row[1].upperHeightData);
		// With both tracks facing east, the slope is reached through the first track's local NORTH
		// and the first track through the slope's local SOUTH; the slope's far end has no
		// neighbour.
		Assert.Same(slope, first.GetTrackNeighbourByLocalConnection(FloorIntVector2.NORTH));
		Assert.Same(first, slope.GetTrackNeighbourByLocalConnection(FloorIntVector2.SOUTH));
		Assert.Null(slope.GetTrackNeighbourByLocalConnection(FloorIntVector2.NORTH));
		// Checking the slope's own tile reports it as the occupier by uid.
		Assert.False(TrackValid(TrackID.STANDARD, row[1], height, null, ref result));
		Assert.Equal(ValidityResultType.Tile_Occupied, result.type);
		Assert.Equal(slope.uid, result.entityUId);

		// Destroying the slope both empties its layer and unlinks it from the first track.
		game.DestroyTrack(slope);
		Assert.Null(row[1].occupier);
		Assert.Null(first.GetTrackNeighbourByLocalConnection(FloorIntVector2.NORTH));
	}

	[Fact]
	public void TrackValidityFailuresComeInOrder()
	{
		Game game = StartGame();
		// A hand-built tile replaces the generated one at (1, 1), with two fog entries. With upper
		// heights of 50 under lower heights of 95, the first check at height 100 fails as
		// Below_Water.
		FloorTile tile = new FloorTile() { coord = new FloorIntVector2(1, 1), fogOfWars = new FloorTile.FogOfWar[2] };
		FloorTileLayer layer = tile.landLayer = new FloorTileLayer() { coord = tile.coord, parentTile = tile, upperHeightData = new[] { 50, 50, 50, 50 }, lowerHeightData = new[] { 95, 95, 95, 95 } };
		game.floorData.tiles[1, 1] = tile;
		game.environmentVariables.SetFogOfWar(true);
		ValidityResult result = new ValidityResult();
		// Each step below removes the failure just reported, so the next result type in the
		// validation order shows.
		ValidityResultType Check(int height, Track source = null) { Assert.False(TrackValid(TrackID.STANDARD, layer, height, source, ref result)); return result.type; }

		Assert.Equal(ValidityResultType.Below_Water, Check(100));
		layer.upperHeightData = new[] { 100, 100, 100, 100 };
		// Once the tile is above water, enabled fog with entry 0 still unset gives
		// Outside_Fog_Of_War; setting that entry visible clears it.
		Assert.Equal(ValidityResultType.Outside_Fog_Of_War, Check(100));
		tile.fogOfWars[0] = FloorTile.FogOfWar.VISIBLE;
		layer.landRouteTypeId = LandRouteType.LandRouteID.Path;
		// A bridge-mode track on this path tile serves as the source; the occupier is cleared
		// afterwards so the tile itself does not report as occupied.
		Track source = game.CreateTrack(TrackID.STANDARD, P(0), layer, FloorIntVector2.EAST, 100, TrackLandMode.Bridge, null, new List<FloorTileLayer>() { layer });
		layer.occupier = null;
		Assert.Equal(ValidityResultType.Track_Cannot_Cross_Multiple_Road_Path_Tiles, Check(100, source));
		// The same layer at height 90, with no source, fails as Cannot_Adjust_Tiles.
		Assert.Equal(ValidityResultType.Cannot_Adjust_Tiles, Check(90));
		layer.occupier = P(0).headquarters;
		Assert.Equal(ValidityResultType.Tile_Occupied, Check(100));
		Assert.Equal(P(0).headquarters.uid, result.entityUId);
		layer.occupier = null;
		// An unsupported bridge on the layer above, at 103, only three above the track height of
		// 100, gives Tile_Not_Enough_Height_Leeway; once supported it is reported as occupying
		// instead.
		FloorTileLayer bridgeLayer = layer.layerAbove = new FloorTileLayer() { upperHeightData = new[] { 103, 103, 103, 103 } };
		Bridge bridge = new Bridge() { isSupported = false };
		bridgeLayer.occupier = bridge;
		Assert.Equal(ValidityResultType.Tile_Not_Enough_Height_Leeway, Check(100));
		bridge.isSupported = true;
		Assert.Equal(ValidityResultType.Tile_Occupied, Check(100));
	}

	[Fact]
	public void FloraIsPlantedCountedByIdAndDestroyed()
	{
		Game game = StartGame();
		List<FloorTileLayer> row = FindRow(P(0), 4);
		// Three oaks go on the first three layers and a small runestone on the fourth.
		List<Flora> trees = row.Take(3).Select(l => game.CreateFlora(FloraID.Oak, l, FloorIntVector2.NORTH)).ToList();
		Flora runestone = game.CreateFlora(FloraID.Small_Runestone, row[3], FloorIntVector2.NORTH);
		Assert.IsType<Tree>(trees[0]);
		// The oak sits among the layer's semi-hard occupiers, while the runestone becomes the
		// layer's main occupier.
		Assert.Contains(trees[0], row[0].semiHardOccupiers);
		Assert.Same(runestone, row[3].occupier);
		Assert.True(game.TryGetFlorasById(FloraID.Small_Runestone, out List<Flora> runestones));
		Assert.IsType<Runestone>(Assert.Single(runestones));

		// A tree fully covers its one tile for another tree; the runestone refuses any flora.
		Assert.Equal("All tiles otherwise occupied", game.IsValidFloraPosition(P(0), FloraID.Oak, row[0], FloorIntVector2.NORTH).error);
		// A failed flora check carries the entity that blocked it.
		EntityDeployResult onRunestone = game.IsValidFloraPosition(P(0), FloraID.Oak, row[3], FloorIntVector2.NORTH);
		Assert.False(onRunestone.isSuccess);
		Assert.Same(runestone, onRunestone.entity);

		game.DestroyFlora(trees[0]);
		Assert.Empty(row[0].semiHardOccupiers);
		Assert.True(game.IsValidFloraPosition(P(0), FloraID.Oak, row[0], FloorIntVector2.NORTH).isSuccess);
		game.DestroyFlora(runestone);
		Assert.False(game.TryGetFlorasById(FloraID.Small_Runestone, out _));
		// Three oaks and one runestone were made; one oak and the runestone are gone, leaving 2.
		Assert.Equal(2, game.GetFloraCount());
	}

	[Fact]
	public void RunestoneClearsFloraAndResourcesOverlappingIt()
	{
		Game game = StartGame();
		List<FloorTileLayer> row = FindRow(P(0), 2);
		Flora tree = game.CreateFlora(FloraID.Oak, row[1], FloorIntVector2.NORTH);
		NaturalResource stone = game.CreateNaturalResource(NaturalResourceID.Stone, row[0]);
		// The stone resource alone already makes its layer impassable.
		Assert.False(row[0].isPassable);
		Runestone runestone = (Runestone)game.CreateFlora(FloraID.Large_Runestone, row[0], FloorIntVector2.NORTH);
		// The stone is set back as occupier before clearing, so ClearOverlappingEntities has to
		// find and remove it from the layer.
		row[0].occupier = stone;
		runestone.ClearOverlappingEntities();
		Assert.DoesNotContain(stone, game.naturalResources);
		// The oak on the next tile east is removed as well, so the large runestone's footprint
		// reaches row[1].
		Assert.DoesNotContain(tree, game.GetFlora());
		Assert.True(row[0].isPassable);
	}

	[Fact]
	public void FishAreAddedInWaterAndOffsetsOffTheMapSkipped()
	{
		Game game = StartGame();
		// Picks a water tile in the last column, x 39, so any offset further east falls off the
		// map.
		FloorTile water = game.floorData.tiles.Cast<FloorTile>().First(t => t.coord.x == game.floorData.width - 1 && t.HasLayer(FloorTileLayer.Type.WATER));
		WaterContent fish = game.CreateWaterContent(WaterContentID.Fish, water.GetTopWaterLayer());
		// Only the fish's own layer is listed as an extra base layer for this edge tile.
		Assert.Equal(new[] { water.GetTopWaterLayer() }, fish.occupierData.additionalBaseLayers);
		Assert.Contains(fish, water.GetTopWaterLayer().softOccupiers);
		// A second fish two tiles west is still inside the map and adds to the count.
		FloorTileLayer inner = game.floorData.GetTopWaterLayer(water.coord - FloorIntVector2.EAST * 2);
		game.CreateWaterContent(WaterContentID.Fish, inner);
		Assert.Equal(2, game.GetFishCount());

		game.DestroyWaterContent(fish);
		Assert.Empty(water.GetTopWaterLayer().softOccupiers);
		Assert.Equal(1, game.GetFishCount());
	}

	[Fact]
	public void TestTransportBoatDocksAtThePortWithItsCarrier()
	{
		Game game = StartGame();
		Building port = P(0).headquarters;
		// The player's headquarters serves as the port, and the boat starts docked there with one
		// carrier unit as crew.
		TransportBoat boat = game.CreateTestTransportBoat(port);
		Assert.Same(port, boat.dockedPort);
		Unit carrier = Assert.Single(boat.workerUnits);
		Assert.Equal(UnitID.CARRIER, carrier.typeId);
		Assert.Same(boat, carrier.parentEntity);
		Assert.Contains(carrier, P(0).units);

		// A loaded game keeps the boat docked with its crew.
		HostRun.Run("call SaveGameManager Save boat\n", false);
		HostRun.Run("call SaveGameManager LoadGame boat\nframes 1\n");
		// The load replaces Game.instance, so the boat is read from the new game and matched to
		// the old objects by uid.
		TransportBoat loaded = (TransportBoat)Assert.Single(Game.instance.boats);
		Assert.Equal(port.uid, loaded.dockedPort.uid);
		Assert.Equal(carrier.uid, Assert.Single(loaded.workerUnits).uid);
	}

	[Fact]
	public void AnimalAndProjectileBelongToTheirBuildingsOwnerUntilDestroyed()
	{
		Game game = StartGame();
		Building building = P(1).headquarters;
		// Both entities take their owner from the building, here player 1.
		Animal animal = game.CreateAnimal(AnimalID.Sheep, building.occupierData.mainBaseLayer, building, null);
		Projectile projectile = game.CreateProjectile(ProjectileID.Cannonball, building, true, 5);
		Assert.Same(P(1), animal.ownerData.owner);
		Assert.Same(P(1), projectile.ownerData.owner);
		Assert.Same(animal, game.entityDict[animal.uid]);
		Assert.Same(projectile, game.entityDict[projectile.uid]);
		game.DestroyAnimal(animal);
		game.DestroyProjectile(projectile);
		Assert.Empty(game.animals);
		Assert.Empty(game.projectiles);
		// Destroying removes them from their lists and from entityDict.
		Assert.False(game.entityDict.ContainsKey(animal.uid) || game.entityDict.ContainsKey(projectile.uid));
	}

	[Fact]
	public void IceOccupiesWaterAndUtilityNeedsFreeDryLand()
	{
		Game game = StartGame();
		FloorTile water = game.floorData.tiles.Cast<FloorTile>().First(t => t.HasLayer(FloorTileLayer.Type.WATER));
		Ice ice = game.CreateIce(IceID.Ice, water.GetTopWaterLayer());
		Assert.Same(ice, water.GetTopWaterLayer().occupier);
		game.DestroyIce(ice);
		Assert.Null(water.GetTopWaterLayer().occupier);

		ValidityResult result = new ValidityResult();
		// The land layer of a water tile fails as Below_Water.
		Assert.False(game.IsValidUtilityPosition(UtilityID.Scenario_Player_Start_Marker, water.landLayer, FloorIntVector2.NORTH, ref result));
		Assert.Equal(ValidityResultType.Below_Water, result.type);
		// Without a ref argument the result is written to ReusableData.tempValidityResult, which
		// the next line reads.
		Assert.False(game.IsValidUtilityPosition(UtilityID.Scenario_Player_Start_Marker, P(0).headquarters.occupierData.mainBaseLayer, FloorIntVector2.NORTH));
		Assert.Equal(ValidityResultType.Tile_Occupied, ReusableData.tempValidityResult.type);
		// A one-tile row from FindRow is free, owned dry land, so the marker fits.
		Assert.True(game.IsValidUtilityPosition(UtilityID.Scenario_Player_Start_Marker, FindRow(P(0), 1)[0], FloorIntVector2.NORTH, ref result));
	}

	// A station facing rotation with platform layers on its back tiles, placed in the given order (indices
	// into its platform offsets), each with a straight track behind it; tracks[i] is behind offset i.
	static Building StationWithPlatform(FloorIntVector2 rotation, int[] order, out List<Track> tracks)
	{
		Game game = Game.instance;
		ValidityResult result = new ValidityResult();
		// For NORTH the row stays in found order; for any other rotation it is reversed, so
		// tracks[0] sits at the other end.
		System.Func<List<FloorTileLayer>, List<FloorTileLayer>> behind = r => rotation == FloorIntVector2.NORTH ? r : Enumerable.Reverse(r).ToList();
		// The entrance: offset i's track is at the base origin + (i - 1, -2), turned by the rotation.
		System.Func<List<FloorTileLayer>, FloorTileLayer> spot = r => game.floorData.GetLandLayer(behind(r)[0].coord + FloorIntVector2.Rotate(new FloorIntVector2(1, 3), rotation));
		// A run fits only if the station origin lies on the map, every layer takes a standard
		// track at the first layer's height, and the station can be placed there.
		List<FloorTileLayer> row = FindRow(P(0), order.Length, r => spot(r) != null && r.All(l => TrackValid(TrackID.STANDARD, l, r[0].avgUpperHeight, null, ref result))
			&& game.IsValidBuildingPosition(P(0), spot(r), BuildingID.Train_Station, Age.LEVEL_1, rotation, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result));
		Building station = game.CreateBuilding(BuildingID.Train_Station, Age.LEVEL_1, spot(row), rotation, false, 0, P(0), Building.State.ACTIVE, false, false);
		int height = row[0].avgUpperHeight;
		// Every track faces east at the shared height and is listed in behind order.
		tracks = behind(row).Select(l => game.CreateTrack(TrackID.STANDARD, P(0), l, FloorIntVector2.EAST, height, TrackLandMode.Land, null)).ToList();
		foreach (int i in order)
		{
			// Each platform layer is one step along the rotation from its track, raised to two
			// above the track height, and linked to the station.
			FloorTileLayer layer = game.floorData.GetLandLayer(tracks[i].occupierData.mainBaseLayer.coord + rotation);
			layer.Flatten(height + 2);
			game.CreateStructure(StructureID.Train_Platform, layer, rotation, P(0), station);
		}
		return station;
	}

	[Fact]
	public void TrainIsCreatedDockedOnThePlatformTracks()
	{
		Game game = StartGame();
		Building station = StationWithPlatform(FloorIntVector2.NORTH, new[] { 0, 1, 2, 3 }, out List<Track> tracks);
		// Track 0 touches exactly one platform layer, the first of platform 0.
		Assert.Same(station.trainStationData.platforms[0].platformLayers[0], Assert.Single(tracks[0].platformNeighbours));
		ValidityResult result = new ValidityResult();
		Assert.True(game.CanCreateTrain(station, ref result));

		Train train = game.CreateTrain(P(0), station, 0, TrainID.Steam_Train);
		// The unflipped station turns the platform round: the engine takes the far track, hopper i track i + 2.
		Assert.Same(tracks[3], train.engine.currentTrack);
		Assert.Equal(new[] { tracks[1], tracks[0] }, train.hoppers.Select(h => h.currentTrack));
		Assert.Same(train, Assert.Single(station.trainStationData.dockedTrains));
		// A docked train's track is blocked to others but not to that train itself.
		Assert.True(tracks[0].IsBlocked(null));
		Assert.False(tracks[0].IsBlocked(train));

		// A second train is refused while one is docked.
		Assert.False(game.CanCreateTrain(station, ref result));
		game.DestroyTrain(train);
		Assert.Empty(station.trainStationData.dockedTrains);
		Assert.Empty(game.trainEngines);
		Assert.Empty(game.trainHoppers);
		Assert.True(game.CanCreateTrain(station, ref result));
	}

	[Fact]
	public void TrainNeedsHoppersPlusTwoTracksAndAFreePlatform()
	{
		Game game = StartGame();
		Building station = StationWithPlatform(FloorIntVector2.NORTH, new[] { 0, 1, 2 }, out List<Track> tracks);
		// With only three platform tracks the steam train cannot be laid out, and creation throws
		// part way through.
		Assert.Throws<System.ArgumentOutOfRangeException>(() => game.CreateTrain(P(0), station, 0, TrainID.Steam_Train));
		// The engine and first hopper made before the throw stand on platform tracks: blocked, though none is docked.
		ValidityResult result = new ValidityResult();
		Assert.False(game.CanCreateTrain(station, ref result));
		Assert.Equal(ValidityResultType.Create_Train_Invalid_Blocked, result.type);
	}

	[Fact]
	public void PlatformLayersPlacedOutOfOrderMakeTheStationsPlatform()
	{
		Game game = StartGame();
		// Placing the layers in order 0, 3, 2, 1 at a south-facing station still gives one
		// platform of four layers.
		Building station = StationWithPlatform(FloorIntVector2.SOUTH, new[] { 0, 3, 2, 1 }, out List<Track> tracks);
		Assert.Equal(4, Assert.Single(station.trainStationData.platforms).platformLayers.Count);
		// The engine takes the same end, relative to the station, as at the north-facing station above.
		Train train = game.CreateTrain(P(0), station, 0, TrainID.Steam_Train);
		Assert.Same(tracks[3], train.engine.currentTrack);
		Assert.Equal(new[] { tracks[1], tracks[0] }, train.hoppers.Select(h => h.currentTrack));
	}

	[Fact]
	public void TrainKeepsItsTracksThroughSaveAndLoad()
	{
		Game game = StartGame();
		Building station = StationWithPlatform(FloorIntVector2.NORTH, new[] { 0, 1, 2, 3 }, out List<Track> tracks);
		Train train = game.CreateTrain(P(0), station, 0, TrainID.Steam_Train);
		HostRun.Run("call SaveGameManager Save train\n", false);
		HostRun.Run("call SaveGameManager LoadGame train\nframes 1\n");
		// The train is read back from the loaded game and compared by uid, since the load makes
		// new objects.
		game = Game.instance;
		TrainEngine engine = Assert.Single(game.trainEngines);
		Assert.Equal(train.uid, engine.train.uid);
		Assert.Equal(tracks[3].uid, engine.currentTrack.uid);
		// After loading, the engine still faces SOUTH on the far track and its hoppers share its
		// train.
		Assert.Equal(FloorIntVector2.SOUTH, engine.rotation);
		Assert.Equal(new[] { tracks[1].uid, tracks[0].uid }, game.trainHoppers.Select(h => h.currentTrack.uid));
		Assert.All(game.trainHoppers, h => Assert.Same(engine.train, h.train));
		Assert.True(engine.currentTrack.IsBlocked(null));
		// The station is fetched again by uid so the check runs against the loaded building.
		station = game.GetEntityByUId<Building>(station.uid);
		ValidityResult result = new ValidityResult();
		Assert.False(game.CanCreateTrain(station, ref result));
		// Destroying the loaded train frees the station for a new one.
		game.DestroyTrain(engine.train);
		Assert.True(game.CanCreateTrain(station, ref result));
	}
}
