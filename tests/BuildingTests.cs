/*
 * Tests building, flag, road and structure placement and removal on a 40x40 random game with seed
 * 1. Each test starts a fresh game through HostRun with the NewGame script. It then either calls
 * Game methods directly or feeds host script lines (mouse, key, frames, call) and reads the
 * printed output. FindSpot, FindRow and FreeLayers search the map for owned, empty land, so tests
 * need no fixed coordinates. All tests share the static Game.instance and Console output, which is
 * why HostRun turns off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class BuildingTests
{
	/// <summary>
	/// Starts a random game with two players; B is marked as AI. The fixed seed keeps the terrain
	/// the same on every run.
	/// </summary>
	const string NewGame = "call CoreManager PlayRandomGameCo {\"seed\":1,\"width\":40,\"height\":40,\"players\":[{\"name\":\"A\"},{\"name\":\"B\",\"isAI\":true}]} \"\" false [] false\n";

	/// <summary>
	/// HostRun.Run replaces Game.instance with a new Game before running the script. Reading
	/// Game.instance afterwards therefore gives the game this script set up, not one left over from
	/// an earlier test.
	/// </summary>
	static Game StartGame()
	{
		HostRun.Run(NewGame);
		return Game.instance;
	}

	/// <summary>
	/// Indexes playerManager.players; the tests build in player 0's territory and use player 1 as
	/// the other owner.
	/// </summary>
	static Player P(int i) => Game.instance.playerManager.players[i];

	/// <summary>
	/// True when every upper corner height is the same value. For example, {120,120,120,120} has
	/// one distinct value, so it is level; {120,120,125,120} has two, so it is not.
	/// </summary>
	static bool IsLevel(FloorTileLayer layer) => layer.upperHeightData.Distinct().Count() == 1;

	/// <summary>
	/// The first owned spot, scanning from the headquarters, where the building may stand facing north.
	/// </summary>
	static FloorTileLayer FindSpot(Player player, BuildingID typeId)
	{
		Game game = Game.instance;
		FloorIntVector2 hq = player.headquarters.occupierData.mainBaseLayer.coord;
		// Enumerable.Range(2, 12) gives half-widths 2 through 13. Each pass scans the whole square
		// again, inner cells included, and the first valid layer found is returned. The search
		// gives up beyond 13 tiles from the headquarters.
		foreach (int d in Enumerable.Range(2, 12))
			for (int x = -d; x <= d; x++)
				for (int y = -d; y <= d; y++)
				{
					// GetLandLayer can give null here, for example off the map edge, so the check
					// below tests for null first. A fresh ValidityResult per candidate keeps one
					// failure from carrying into the next check.
					FloorTileLayer layer = game.floorData.GetLandLayer(hq + new FloorIntVector2(x, y));
					ValidityResult result = new ValidityResult();
					if (layer != null && game.IsValidBuildingPosition(player, layer, typeId, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result))
						return layer;
				}
		// Null means no spot within 13 tiles passed. Callers pass the result straight on, so a
		// null here surfaces later as a failing test.
		return null;
	}

	/// <summary>
	/// Returns every owned, unoccupied land layer of player 0 that has no routes and is not under
	/// water, in tile iteration order. Unlike FindRow, it does not check slope.
	/// </summary>
	static List<FloorTileLayer> FreeLayers() => Game.instance.floorData.tiles.Cast<FloorTile>().Select(t => t.landLayer)
		.Where(l => l.parentTile.owner == P(0) && l.occupier == null && !l.HasAnyLandRoutes() && !l.IsBelowWater()).ToList();

	/// <summary>
	/// Five joined, free, owned land layers in a row going east.
	/// </summary>
	static List<FloorTileLayer> FindRow(Player player)
	{
		// x stops five short of the width, so x + 4 stays on the map. With width 40, x runs 0..34
		// and the last cell checked is x 38.
		Game game = Game.instance;
		for (int x = 0; x < game.floorData.width - 5; x++)
			for (int y = 0; y < game.floorData.height; y++)
			{
				List<FloorTileLayer> row = Enumerable.Range(0, 5).Select(i => game.floorData.GetLandLayer(new FloorIntVector2(x + i, y))).ToList();
				// All five layers must be owned, empty, free of routes, above water and within
				// maxPathSlope. Each pair of consecutive layers must also pass HasNeighbour, not
				// just lie at adjacent coordinates.
				if (row.All(l => l.parentTile.owner == player && l.occupier == null && !l.HasAnyLandRoutes() && !l.IsBelowWater() && l.maxSlope <= FloorData.maxPathSlope)
					&& Enumerable.Range(0, 4).All(i => row[i].HasNeighbour(row[i + 1])))
					return row;
			}
		// Null means no row fits; callers do not check for it.
		return null;
	}

	[Fact]
	public void NewGameHeadquartersIsLevelledWithEntranceFlagAndPath()
	{
		Game game = StartGame();
		Building hq = P(0).headquarters;
		// The human player's headquarters starts in HEADQUARTERS_INTRO, while the AI's is ACTIVE
		// (checked further down).
		Assert.Equal(Building.State.HEADQUARTERS_INTRO, hq.state);
		// Every extra base layer must be level and match the first corner height of the main base,
		// so the whole footprint sits at one height.
		Assert.All(hq.occupierData.additionalBaseLayers, l => Assert.True(IsLevel(l) && l.upperHeightData[0] == hq.occupierData.mainBaseLayer.upperHeightData[0]));
		Assert.NotNull(hq.flag);
		Assert.Contains(hq, hq.flag.ownerBuildings);
		// The flag must be next to the main base, and its layer must carry a Moving route.
		Assert.True(hq.flag.layer.HasNeighbour(hq.occupierData.mainBaseLayer));
		Assert.Equal(LandRouteType.LandRouteID.Moving, hq.flag.layer.landRouteTypeId);
		Assert.Equal(Building.State.ACTIVE, P(1).headquarters.state);
		// Creation writes a log entry with the building's uid into customLogs.
		Assert.Contains("CreateBuilding - uid:" + hq.uid, game.customLogs);
	}

	[Fact]
	public void SecondBuildingIsPlacedLevelledAndDestroyed()
	{
		Game game = StartGame();
		FloorTileLayer spot = FindSpot(P(0), BuildingID.Woodcutter);
		// The layer passed is the entrance position found by FindSpot. The base itself lands one
		// step south (spot - NORTH), as the assertions below check.
		Building building = game.CreateBuilding(BuildingID.Woodcutter, Age.LEVEL_1, spot, FloorIntVector2.NORTH, false, 0, P(0), Building.State.UNDER_CONSTRUCTION, true, false);
		Assert.Equal(Building.State.UNDER_CONSTRUCTION, building.state);
		// The flag on the entrance layer becomes the building's flag.
		Assert.Same(spot.flag, building.flag);
		Assert.Same(building, game.floorData.GetLandLayer(spot.coord - FloorIntVector2.NORTH).occupier);
		Assert.True(IsLevel(building.occupierData.mainBaseLayer));
		// This is player 0's first Woodcutter, so its count is 1.
		Assert.Equal(1, P(0).buildingCountDict[BuildingID.Woodcutter]);

		// DestroyBuilding returns true. Afterwards the base layer is empty, the player's list and
		// the flag's owner list no longer hold the building, and its uid no longer resolves.
		Assert.True(game.DestroyBuilding(building));
		Assert.Null(building.occupierData.mainBaseLayer.occupier);
		Assert.DoesNotContain(building, P(0).buildings);
		Assert.Empty(spot.flag.ownerBuildings);
		Assert.Null(game.GetEntityByUId<Building>(building.uid));
	}

	[Fact]
	public void MatchOffsetTakesTheHeightOfTheSameTypeBuildingItFinds()
	{
		Game game = StartGame();
		// Adds a match offset one tile east of the base origin to the Woodcutter's base offsets.
		// The offset neither occupies the tile nor needs it free; it only marks where a same-type
		// building is looked for.
		BuildingID.Woodcutter.ToInfo().baseOffsets.Add(new BuildingBaseOffset() { coord = FloorIntVector2.EAST, isOccupy = false, doesNeedUnoccupied = false, isMatchBuilding = true });
		FloorTileLayer spot = FindSpot(P(0), BuildingID.Woodcutter);
		Building first = game.CreateBuilding(BuildingID.Woodcutter, Age.LEVEL_1, spot, FloorIntVector2.NORTH, false, 0, P(0), Building.State.UNDER_CONSTRUCTION, false, false);
		// The west edge of the tile beside it is raised, so that tile's own mean lies 3 above the first one.
		FloorTileLayer secondBase = game.floorData.GetLandLayer(first.occupierData.mainBaseLayer.coord - FloorIntVector2.EAST);
		// The vertex adjustments are gathered into raise first, then all applied together.
		List<LayerAdjustment> raise = new List<LayerAdjustment>();
		foreach (int corner in new[] { 0, 2 })
			game.floorData.AddVertexAdjustment(null, FloorData.GetCornerVertex(secondBase.coord, corner), first.occupierData.mainBaseLayer.upperHeightData[0] + 6, raise, new List<FloorTileLayer>());
		// Raising two of four corners by 6 gives (6 + 6 + 0 + 0) / 4 = 3 for the tile's mean.
		raise.ForEach(a => a.ApplyAdjustment(false));
		// The second one's match offset, taken from its base origin, is the first one's base tile.
		Building second = game.CreateBuilding(BuildingID.Woodcutter, Age.LEVEL_1, game.floorData.GetLandLayer(spot.coord - FloorIntVector2.EAST), FloorIntVector2.NORTH, false, 0, P(0), Building.State.UNDER_CONSTRUCTION, false, false);
		// The second building's base is the raised tile just west of the first base. Its heights
		// must equal the first base's heights rather than its own raised mean.
		Assert.Same(secondBase, second.occupierData.mainBaseLayer);
		Assert.Equal(first.occupierData.mainBaseLayer.upperHeightData, secondBase.upperHeightData);
	}

	[Fact]
	public void ReservedTileFailsAnImpermanentOccupyTest()
	{
		Game game = StartGame();
		FloorTileLayer spot = FindSpot(P(0), BuildingID.Woodcutter);
		// Sets only preparedOccupier, which reserves the tile; occupier stays empty.
		game.floorData.GetLandLayer(spot.coord - FloorIntVector2.NORTH).preparedOccupier = P(0).headquarters;
		ValidityResult result = new ValidityResult();
		// With isImpermanentOccupyTest set, the reservation alone fails the check.
		Assert.False(game.IsValidBuildingPosition(P(0), spot, BuildingID.Woodcutter, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result, isImpermanentOccupyTest: true));
		// The tuple compares both fields at once. The failure type is Tile_Occupied and entityUId
		// is -1, not the headquarters' uid.
		Assert.Equal((ValidityResultType.Tile_Occupied, -1), (result.type, result.entityUId));
	}

	[Fact]
	public void BuildingOnWaterOrOutsideTerritoryIsRefused()
	{
		Game game = StartGame();
		ValidityResult result = new ValidityResult();
		// Picks a tile fully below sea level whose south neighbour is also under water. The ?. and
		// == true skip tiles at the south edge, which have no such neighbour.
		FloorTile water = game.floorData.tiles.Cast<FloorTile>().First(t => t.landLayer.IsFullyBelowSeaLevel() && game.floorData.GetLandLayer(t.coord - FloorIntVector2.NORTH)?.IsBelowWater() == true);
		Assert.False(game.IsValidBuildingPosition(P(0), water.landLayer, BuildingID.Woodcutter, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result));
		Assert.Equal(ValidityResultType.Entrance_Below_Water, result.type);

		// A free neighbour of the AI headquarters' flag, used as a layer player 0 does not own.
		FloorTileLayer foreign = P(1).headquarters.flag.layer.GetNeighbours().First(l => l.occupier == null);
		Assert.False(game.IsValidBuildingPosition(P(0), foreign, BuildingID.Woodcutter, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result));
		// The same result object is reused from the water check; only its type is asserted.
		Assert.Equal(ValidityResultType.Entrance_Outside_Territory, result.type);
	}

	/// <summary>
	/// Builds a tile and layer that are not on the map and give several reasons to fail at once,
	/// then removes those reasons one by one. Each assertion shows which check fires first and
	/// which failures leave the type at None.
	/// </summary>
	[Fact]
	public void FlagValidityFailuresComeInOrder()
	{
		Game game = StartGame();
		FloorTile tile = new FloorTile() { owner = P(1) };
		FloorTileLayer layer = tile.landLayer = new FloorTileLayer() { parentTile = tile, type = FloorTileLayer.Type.PIER, upperHeightData = new[] { 50, 50, 50, 80 }, occupier = P(0).headquarters, preparedOccupier = P(0).headquarters };
		layer.layerAbove = new FloorTileLayer() { lowerHeightData = new[] { 82, 82, 82, 82 } };
		ValidityResult result = new ValidityResult();
		// Check resets the result first, so each assertion sees only the type set by this call.
		bool Check() { result.Reset(); return game.IsValidFlagPosition(P(0), layer, ref result); }

		Assert.False(Check()); Assert.Equal(ValidityResultType.Outside_Territory, result.type);
		tile.owner = P(0);
		// The layer is still occupied, and the result type is None.
		Assert.False(Check()); Assert.Equal(ValidityResultType.None, result.type);
		layer.occupier = null;
		// The reservation through preparedOccupier still fails the check, also with type None.
		Assert.False(Check()); Assert.Equal(ValidityResultType.None, result.type);
		layer.preparedOccupier = null;
		Assert.False(Check()); Assert.Equal(ValidityResultType.Incorrect_Land_Type, result.type);
		layer.type = FloorTileLayer.Type.LAND;
		// With a land type, the layer above (lower heights 82) still fails with type None.
		// Removing it then gives Below_Water at heights around 50.
		Assert.False(Check()); Assert.Equal(ValidityResultType.None, result.type);
		layer.layerAbove = null;
		Assert.False(Check()); Assert.Equal(ValidityResultType.Below_Water, result.type);
		layer.upperHeightData = new[] { 100, 100, 100, 130 };
		// One corner 30 above the others gives Too_Steep; the level layer at 100 then passes.
		Assert.False(Check()); Assert.Equal(ValidityResultType.Too_Steep, result.type);
		layer.upperHeightData = new[] { 100, 100, 100, 100 };
		Assert.True(Check());
		Flag flag = game.CreateFlag(layer, P(0));
		// A second CreateFlag on the same layer returns the existing flag instead of making
		// another.
		Assert.Same(flag, game.CreateFlag(layer, P(0)));
		// The layer's own flag does not make the position invalid.
		Assert.True(Check());
		// Passing true as the third argument creates the flag in PLACEHOLDER state.
		Assert.Equal(Flag.State.PLACEHOLDER, game.CreateFlag(new FloorTileLayer() { parentTile = tile }, P(0), true).state);
	}

	[Fact]
	public void RoadGetsEndFlagsDirectionsAndCarrierDemandWhichDestroyRemoves()
	{
		Game game = StartGame();
		List<FloorTileLayer> row = FindRow(P(0));
		// The row comes from FindRow, so the road runs east over five connected layers.
		Assert.True(game.CreateRoad(LandRouteType.LandRouteID.Road, row, P(0)));
		LandRoute road = game.landRoutes.Last();
		Assert.Equal(row, road.layers);
		// Flags are created at the two ends only; the middle layer stays without one.
		Assert.Same(row[0].flag, road.flag1);
		Assert.Same(row[4].flag, road.flag2);
		Assert.Null(row[2].flag);
		// Directions are sorted by x so the comparison does not depend on the order of
		// pathDirectionHash. The middle layer links west and east.
		Assert.Equal(new[] { FloorIntVector2.WEST, FloorIntVector2.EAST }, row[2].pathDirectionHash.OrderBy(d => d.x));
		// Every road layer's heightOccupation is set to unitHeightLeewayNeeded.
		Assert.All(row, l => Assert.Equal(FloorData.unitHeightLeewayNeeded, l.heightOccupation));
		// Single() also proves that exactly one demand points at this road.
		UnitDemand demand = P(0).unitDemands.Single(d => d.sourcingEntity == road);
		Assert.Equal(UnitID.CARRIER, demand.unitTypeId);

		// Destroying the road removes its demand from the player's list and from the
		// unitDemandTimestamps bucket keyed by the demand's checkTick. It also clears each layer's
		// road list and removes the route.
		Assert.True(game.DestroyLandRoute(road, true));
		Assert.DoesNotContain(demand, P(0).unitDemands);
		Assert.DoesNotContain(demand, game.unitDemandTimestamps[demand.checkTick]);
		Assert.All(row, l => Assert.Empty(l.roads));
		Assert.DoesNotContain(road, game.landRoutes);
	}

	[Fact]
	public void RoadWithOneForeignTileIsRefusedBeforeAnyFlag()
	{
		Game game = StartGame();
		List<FloorTileLayer> row = FindRow(P(0));
		// Hands one middle tile to player 1, so the row is no longer fully owned.
		row[3].parentTile.owner = P(1);
		int flagCount = game.flags.Count;
		Assert.False(game.CreateRoad(LandRouteType.LandRouteID.Road, row, P(0)));
		// The flag count is unchanged and the first layer has no flag, so the refusal happens
		// before any end flag is placed.
		Assert.Equal(flagCount, game.flags.Count);
		Assert.Null(row[0].flag);
	}

	[Fact]
	public void TreeFieldsArePlacedUpToTheLimitAndRemovedByCommand()
	{
		Game game = StartGame();
		Building forester = game.CreateBuilding(BuildingID.Forester, Age.LEVEL_1, FindSpot(P(0), BuildingID.Forester), FloorIntVector2.NORTH, false, 0, P(0), Building.State.ACTIVE, true, false);
		// Caps this forester at two structures, so the third command below must be refused.
		forester.structuresData.maxStructuresPlaced = 2;
		List<FloorTileLayer> free = FreeLayers();
		// Each placement goes through RecordUserCommand.
		foreach (FloorTileLayer layer in free.Take(3))
			game.RecordUserCommand(new CreateStructureUserCommand(forester, StructureID.Tree_Field, 0, layer), P(0));
		Assert.Equal(2, forester.structuresData.structures.Count);
		// The third free layer stays empty because the cap was reached.
		Assert.Null(free[2].occupier);
		TreeField field = Assert.IsType<TreeField>(free[0].occupier);
		// Read right after the commands with no frames run in between; the growth end is 600 ticks
		// after the current gameTick.
		Assert.Equal(game.gameTick + 600, field.completeGrowthTimestamp);

		// The destroy command empties the layer and removes the field from both the forester's
		// list and game.structures.
		game.RecordUserCommand(new DestroyStructureUserCommand(field), P(0));
		Assert.Null(free[0].occupier);
		Assert.Single(forester.structuresData.structures);
		Assert.DoesNotContain(field, game.structures);
	}

	[Fact]
	public void StructureModePlacesOnClickAndShiftClickRemoves()
	{
		Game game = StartGame();
		Building forester = game.CreateBuilding(BuildingID.Forester, Age.LEVEL_1, FindSpot(P(0), BuildingID.Forester), FloorIntVector2.NORTH, false, 0, P(0), Building.State.ACTIVE, true, false);
		List<FloorTileLayer> free = FreeLayers();
		FloorIntVector2 a = free[0].coord, b = free[1].coord;
		// Switches to structure mode and picks Tree_Field for this forester before any click is
		// scripted.
		InputManager.instance.SetInputMode(InputManager.InputMode.STRUCTURE);
		((InputStructureState)InputManager.instance.currentState).ChangeStructure(StructureID.Tree_Field, forester);
		// A click is a press and a release, each in its own frame, with a frame before and after.
		string click = "frames 1\ndown\nframes 1\nup\nframes 1\n";
		// Coordinates ending in .5 aim at tile centres. It clicks a, then b, then Shift-clicks a,
		// on the same game (isNewGame false).
		string output = HostRun.Run($"mouse {a.x}.5 {a.y}.5\n{click}mouse {b.x}.5 {b.y}.5\n{click}mouse {a.x}.5 {a.y}.5\nframes 1\nkey LeftShift\ndown\nframes 1\nup\nframes 1\n", false);
		// The Shift-click prints REMOVE_STRUCTURE, empties a, and leaves only b's field with the
		// forester. The removal goes through a DestroyStructureUserCommand.
		Assert.Contains("REMOVE_STRUCTURE", output);
		Assert.Null(free[0].occupier);
		TreeField field = Assert.IsType<TreeField>(free[1].occupier);
		Assert.Equal(new Structure[] { field }, forester.structuresData.structures);
		// The field was just placed, so it is not yet fully grown.
		Assert.False(field.IsFullyGrown());
		Assert.Contains(game.processedUserCommands, c => c is DestroyStructureUserCommand);
	}

	[Fact]
	public void TrainPlatformLayerCannotBeRemoved()
	{
		Game game = StartGame();
		Building station = game.CreateBuilding(BuildingID.Train_Station, Age.LEVEL_1, FindSpot(P(0), BuildingID.Train_Station), FloorIntVector2.NORTH, false, 0, P(0), Building.State.ACTIVE, true, false);
		FloorTileLayer layer = FreeLayers()[0];
		// A Train_Platform structure is created as a TrainPlatformLayer.
		Structure platform = game.CreateStructure(StructureID.Train_Platform, layer, FloorIntVector2.NORTH, P(0), station);
		Assert.IsType<TrainPlatformLayer>(platform);
		Assert.False(platform.CanRemove(out _));
		// CanRemove is false, so the destroy command leaves the platform on its layer.
		game.RecordUserCommand(new DestroyStructureUserCommand(platform), P(0));
		Assert.Same(platform, layer.occupier);
	}

	[Fact]
	public void DestroyedBuildingRoadAndFieldLeaveNothingBehind()
	{
		// Reuses the NewGame line with seed 23 and appends script calls. @x,y names a layer, P0 a
		// player, and #n an entity uid from earlier calls. It runs frames at speed 3 around the
		// destroy calls and ends with a validity check at the first forester's entrance.
		string output = HostRun.Run(NewGame.Replace("\"seed\":1", "\"seed\":23") + @"call Game CreateBuilding Forester LEVEL_1 @7,34 {""x"":0,""y"":1} false 0 P0 ACTIVE true false
call Game CreateRoad Road [""@3,36"",""@4,36"",""@5,36"",""@6,36"",""@7,36"",""@7,35"",""@7,34""] P0
call Game CreateBuilding Space_Port LEVEL_1 @6,31 {""x"":0,""y"":1} false 0 P0 ACTIVE true false
call Game CreateRoad Road [""@6,31"",""@6,32"",""@6,33"",""@6,34"",""@7,34""] P0
call Game CreateBuilding Forester LEVEL_1 @10,36 {""x"":0,""y"":1} false 0 P0 ACTIVE true false
call Game CreateStructure Tree_Field @12,36 {""x"":0,""y"":1} P0 #17
call Game DestroyBuilding #9
call CoreManager SetGameSpeed 3 true
frames 3
call Game DestroyLandRoute #14 true
call Game DestroyBuilding #17
frames 700
call Game IsValidBuildingPosition P0 @7,34 Forester LEVEL_1 {""x"":0,""y"":1} false 0 PlayerOwnerOnly false {}
");
		// Only the log lines are checked: route #10 must be taken up, route #14 must not be, and
		// nothing may join a Forester or report BUG REGISTERED.
		Assert.Contains("took up route #10", output);
		Assert.DoesNotContain("joined Forester", output);
		Assert.DoesNotContain("took up route #14", output);
		Assert.DoesNotContain("BUG REGISTERED", output);
		// The first forester's entrance is valid again after everything on the map was destroyed.
		Assert.Contains("IsValidBuildingPosition returned: True", output);
	}
}
