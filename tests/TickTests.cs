/*
 * Exercises the game's tick loop: recording user commands, sync checks, scheduled actions, item
 * and unit demands, carriers and workers, dirty entities and the time limit. Start begins a fixed
 * two-player game through CoreManager and clears BugReportManager.bugs, so bug counts cover only
 * the test's own ticks. Ticks advances the game by calling CustomUpdate(1) directly, while the
 * delivery tests run HostRun scripts with frames and compare the lines the game prints.
 * BuildWithRoad and FindPath place a building near player 0's headquarters and join its flag to
 * the headquarters' flag along a breadth-first path over free layers.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class TickTests
{
	/// <summary>
	/// Seed 1 on a 48 by 48 map, with player 0 human and player 1 AI; P(0) and P(1) index these two
	/// players.
	/// </summary>
	const string NewGame = "call CoreManager PlayRandomGameCo {\"seed\":1,\"width\":48,\"height\":48,\"players\":[{\"name\":\"A\"},{\"name\":\"B\",\"isAI\":true}]} \"\" false [] false\n";

	static Game Start()
	{
		HostRun.Run(NewGame);
		// Cleared after setup so ThrowingActionsAreReportedAndTheRestRun counts only reports
		// raised by its own ticks.
		BugReportManager.bugs.Clear();
		return Game.instance;
	}

	static Player P(int i) => Game.instance.playerManager.players[i];

	static void Ticks(int count)
	{
		// Each CustomUpdate(1) call is treated as one game tick, so Ticks(601 - game.gameTick)
		// lands on tick 601.
		for (int i = 0; i < count; i++)
			Game.instance.CustomUpdate(1);
	}

	/// <summary>
	/// A layer a road may cross: owned by player 0, unoccupied, without routes, dry and no steeper
	/// than FloorData.maxPathSlope; null gives false.
	/// </summary>
	static bool IsFree(FloorTileLayer l) => l != null && l.parentTile.owner == P(0) && l.occupier == null && !l.HasAnyLandRoutes() && !l.IsBelowWater() && l.maxSlope <= FloorData.maxPathSlope;

	/// <summary>
	/// A building placed near the headquarters, facing north, and a road from the headquarters'
	/// flag to its flag (shortest free path).
	/// </summary>
	static Building BuildWithRoad(BuildingID typeId, Building.State state)
	{
		Game game = Game.instance;
		Flag hqFlag = P(0).headquarters.flag;
		// Candidates are all land layers sorted by distance from the headquarters' flag, so the
		// nearest spot that works wins.
		foreach (FloorTileLayer spot in game.floorData.tiles.Cast<FloorTile>().Select(t => t.landLayer).OrderBy(l => FloorIntVector2.Distance(l.coord, hqFlag.layer.coord)))
		{
			ValidityResult result = new ValidityResult();
			// Spots closer than 3 to the flag are skipped, and the game's own position check rules
			// out the rest.
			if (FloorIntVector2.Distance(spot.coord, hqFlag.layer.coord) < 3 || !game.IsValidBuildingPosition(P(0), spot, typeId, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result))
				continue;
			Building building = game.CreateBuilding(typeId, Age.LEVEL_1, spot, FloorIntVector2.NORTH, false, 0, P(0), state, true, false);
			List<FloorTileLayer> road = FindPath(hqFlag.layer, building.flag.layer);
			if (road != null && game.CreateRoad(LandRouteType.LandRouteID.Road, road, P(0)))
				return building;
			// When no path exists or CreateRoad refuses, the building is removed before the next
			// spot is tried; null means no spot worked.
			game.DestroyBuilding(building);
		}
		return null;
	}

	static List<FloorTileLayer> FindPath(FloorTileLayer from, FloorTileLayer to)
	{
		// Breadth-first search in which prev maps each reached layer to the layer it was reached
		// from, with from mapping to null; the first time to is dequeued, its chain back gives a
		// path with the fewest steps, and null means to is unreachable.
		Dictionary<FloorTileLayer, FloorTileLayer> prev = new Dictionary<FloorTileLayer, FloorTileLayer>() { { from, null } };
		Queue<FloorTileLayer> queue = new Queue<FloorTileLayer>(new[] { from });
		while (queue.Count > 0)
		{
			FloorTileLayer layer = queue.Dequeue();
			if (layer == to)
			{
				List<FloorTileLayer> path = new List<FloorTileLayer>();
				// Walks prev back from to until the null at from, inserting at the front so the
				// path runs from from to to, both included.
				for (FloorTileLayer l = to; l != null; l = prev[l]) path.Insert(0, l);
				return path;
			}
			// The target is allowed although its flag makes it not free; every other step must
			// pass IsFree, and prev doubles as the visited set.
			foreach (FloorTileLayer next in layer.GetNeighbours().Where(n => !prev.ContainsKey(n) && (n == to || IsFree(n))))
			{
				prev[next] = layer;
				queue.Enqueue(next);
			}
		}
		return null;
	}

	/// <summary>
	/// A user command whose Process result the test chooses, counting OnProcessed calls to show
	/// whether the game confirmed it.
	/// </summary>
	class TestCommand : UserCommand
	{
		public bool result = true;
		public int processedCount;
		public override bool Process() => result;
		public override void OnProcessed() => processedCount++;
	}

	[Fact]
	public void CommandsRunWithHistoriesAndFailedOnesAreDropped()
	{
		Game game = Start();
		TestCommand ok = new TestCommand(), failed = new TestCommand() { result = false }, next = new TestCommand();
		game.RecordUserCommand(ok, null);
		// With no player the command gets playerId 253 and is processed at once.
		Assert.Equal((byte)253, ok.playerId);
		Assert.Equal(1, ok.processedCount);
		Assert.Contains(ok, game.sinceLastAutoSaveProcessedUserCommands);
		// A failed command is neither kept nor confirmed, but it still takes a uid, and uids rise
		// with each recorded command.
		game.RecordUserCommand(failed, P(0));
		Assert.DoesNotContain(failed, game.processedUserCommands);
		Assert.Equal(0, failed.processedCount);
		Assert.True(failed.uid > ok.uid);
		// An autosave clear waits for the next command.
		game.doesNeedToClearAutosaveCommands = true;
		Assert.Contains(ok, game.sinceLastAutoSaveProcessedUserCommands);
		game.RecordUserCommand(next, P(0));
		// Recording next applies the pending clear first, which leaves only next in the autosave
		// list.
		Assert.Equal(new UserCommand[] { next }, game.sinceLastAutoSaveProcessedUserCommands);
		Ticks(3);
		// Three ticks give exactly one sync check, stamped at tick 0.
		Assert.Equal(0, game.processedUserCommands.OfType<SyncCheckUserCommand>().Single().timestamp);
		// The since-load history still holds ok after the autosave list was cleared.
		Assert.Contains(ok, game.sinceLastLoadProcessedUserCommands);
	}

	[Fact]
	public void SyncCheckIsRecordedEveryInterval()
	{
		Game game = Start();
		BuildWithRoad(BuildingID.Forester, Building.State.ACTIVE);
		// syncCheckInterval + 1 ticks cover tick 0 and tick syncCheckInterval, so two checks are
		// expected.
		Ticks(game.codex.globalInfo.syncCheckInterval + 1);
		List<SyncCheckUserCommand> checks = game.processedUserCommands.OfType<SyncCheckUserCommand>().ToList();
		Assert.Equal(new[] { 0, game.codex.globalInfo.syncCheckInterval }, checks.Select(c => c.timestamp));
		// The unit uid array has 20 entries here; player 0's unit uids fill its start in order,
		// and the first x position is that of player 0's first unit.
		Assert.Equal(20, checks[1].syncCheckData.unitUIds.Length);
		Assert.Equal(P(0).units.Select(u => u.uid), checks[1].syncCheckData.unitUIds.Take(P(0).units.Count));
		Assert.Equal(P(0).units[0].layer.coord.x, checks[1].syncCheckData.unitPosXs[0]);
	}

	[Fact]
	public void ThrowingActionsAreReportedAndTheRestRun()
	{
		Game game = Start();
		// Both players get an action due in 2 ticks under key 7, plus a global one at key 0.
		game.MarkNextPlayerTimestamp(P(0), 2, 7);
		game.MarkNextPlayerTimestamp(P(1), 2, 7);
		Assert.True(game.HasNextPlayerTimestamp(P(1), 7));
		game.MarkNextTimestamp(null, 2, 0);
		Unit unit = game.CreateUnit(UnitID.WORKER, P(0).headquarters.flag.layer, P(0), null, -1);
		unit.MoveTo(new List<FloorTileLayer>() { P(0).headquarters.flag.layer.GetNeighbours()[0] });
		Ticks(6);
		// Three bug reports are expected over six ticks, yet player 1's mark is consumed and the
		// worker finishes its one-step move, so throwing actions do not stop the rest.
		Assert.Equal(3, BugReportManager.bugs.Count);
		Assert.False(game.HasNextPlayerTimestamp(P(1), 7));
		Assert.Empty(unit.path);
	}

	// A forester 4 tiles east of the headquarters' flag (road #10) and a woodcutter #13 whose flag
	// RoadToForester joins to the forester's, or RoadToHeadquarters to the headquarters' flag.
	const string Sites = "call CoreManager PlayRandomGameCo {\"seed\":7,\"width\":40,\"height\":40,\"players\":[{\"name\":\"A\"},{\"name\":\"B\",\"isAI\":true}]} \"\" false [] false\n"
		+ "call Game CreateBuilding Forester LEVEL_1 @7,7 {\"x\":0,\"y\":1} false 0 P0 UNDER_CONSTRUCTION true false\ncall Game CreateRoad Road [\"@3,7\",\"@4,7\",\"@5,7\",\"@6,7\",\"@7,7\"] P0\n"
		+ "call Game CreateBuilding Woodcutter LEVEL_1 @7,11 {\"x\":1,\"y\":0} false 0 P0 UNDER_CONSTRUCTION true false\ncall CoreManager SetGameSpeed 3 true\n";
	const string RoadToForester = "call Game CreateRoad Road [\"@7,7\",\"@7,8\",\"@7,9\",\"@7,10\",\"@7,11\"] P0\n";
	/// <summary>
	/// Runs south from the headquarters' flag at (3,7) to (3,11), then east along row 11 to the
	/// woodcutter's flag at (7,11).
	/// </summary>
	const string RoadToHeadquarters = "call Game CreateRoad Road [\"@3,7\",\"@3,8\",\"@3,9\",\"@3,10\",\"@3,11\",\"@4,11\",\"@5,11\",\"@6,11\",\"@7,11\"] P0\n";
	/// <summary>
	/// Start of the line printed when the woodcutter is finished; tests append the expected tick or
	/// look for the prefix alone.
	/// </summary>
	const string Built = "Woodcutter #13 built from its delivered costs, tick ";

	[Fact]
	public void SiteTwoRoutesAwayIsBuiltAfterBothCarriersCarriedItsItems()
	{
		string output = HostRun.Run(Sites + RoadToForester + "frames 200\n");
		// Route #14 is the one RoadToForester creates; its carrier starts at tick 21, the
		// woodcutter's items cross both routes and it finishes at tick 141, before the forester at
		// 181.
		Assert.Contains("took up route #14 at (7, 7), tick 21", output);
		Assert.Contains(Built + "141", output);
		Assert.Contains("Forester #9 built from its delivered costs, tick 181", output);
		// At the end no items are left in transit and the headquarters holds 16 wood.
		Assert.Empty(P(0).items);
		Assert.Equal(16, P(0).headquarters.storageData.GetCount(ItemID.Wood));
	}

	[Fact]
	public void ParkedItemDemandIsTakenUpByANewRoad()
	{
		// With no road to the woodcutter for 60 frames, every demand ends parked with checkTick
		// -1; the new road alone must bring the build to an end.
		HostRun.Run(Sites + "frames 60\n");
		Building woodcutter = Game.instance.GetEntityByUId<Building>(13);
		Assert.All(woodcutter.itemDemands, d => Assert.Equal(-1, d.checkTick));
		Assert.Contains(Built, HostRun.Run(RoadToForester + "frames 250\n", false));
		Assert.Equal(Building.State.ACTIVE, woodcutter.state);
	}

	[Fact]
	public void UnroutableItemIsAskedForAgain()
	{
		// RoadToHeadquarters is route #14 here and the woodcutter's only link; destroying it at
		// tick 30 leaves three items already sourced for the woodcutter with no route.
		string output = HostRun.Run(Sites + RoadToHeadquarters + "frames 30\ncall Game DestroyLandRoute #14 true\nframes 2\n");
		// Splitting on the message gives one more part than it has occurrences, so this counts
		// three re-requests at tick 30.
		Assert.Equal(3, output.Split("asked for again by Woodcutter #13, tick 30").Length - 1);
		Building woodcutter = Game.instance.GetEntityByUId<Building>(13);
		// The items come back as demands of 2 and 1, both parked at -1, and no item still targets
		// the woodcutter.
		Assert.Equal(new[] { (2, -1), (1, -1) }, woodcutter.itemDemands.Select(d => (d.amount, d.checkTick)));
		Assert.DoesNotContain(P(0).items, i => i.targetBuilding == woodcutter);
		Assert.Contains(Built, HostRun.Run(RoadToForester + "frames 300\n", false));
	}

	[Fact]
	public void SaveInMidDeliveryLoadsAndFinishesTheSame()
	{
		// Saves at frame 100 of a delivery; the next 90 frames run once in the live game and once
		// after loading that save, and both must print the same completion lines.
		HostRun.Run(Sites + RoadToForester + "frames 100\ncall SaveGameManager Save midDelivery\n");
		string[] original = HostRun.Run("frames 90\n", false).Split('\n').Where(l => l.Contains("built from")).ToArray();
		string loaded = HostRun.Run("call SaveGameManager LoadGame midDelivery\ncall CoreManager SetGameSpeed 3 true\nframes 90\n");
		Assert.Equal(new[] { Built + "141", "Forester #9 built from its delivered costs, tick 181" }, original);
		Assert.Equal(original, loaded.Split('\n').Where(l => l.Contains("built from")));
	}

	[Fact]
	public void DemandsWithoutRoomOrRouteWait()
	{
		Game game = Start();
		Building woodcutter = BuildWithRoad(BuildingID.Woodcutter, Building.State.ACTIVE);
		// With capacity 1 one stone is sourced (3 becomes 2) and the demand then parks at -1.
		woodcutter.storageData.capacity = 1;
		ItemDemand full = new ItemDemand() { itemTypeId = ItemID.Stone, amount = 3, sourcingBuilding = woodcutter };
		game.MarkItemDemand(full, 1);
		woodcutter.AddDataComponent(new EntityStorageData(EntityDataComponent.TypeID.Incoming_Storage));
		ItemCategoryDemand category = new ItemCategoryDemand() { category = 0, amount = 2, sourcingBuilding = woodcutter };
		// The category demand for category 0 likewise sources one item (2 becomes 1)? No: the
		// assertion below expects it to stay at 2 and park at -1.
		game.MarkItemCategoryDemand(category, 2);
		Ticks(3);
		Assert.Equal((2, -1), (full.amount, full.checkTick));
		Assert.Equal((2, -1), (category.amount, category.checkTick));
		// Destroying a sourced item asks for it again.
		game.DestroyItem(P(0), P(0).items[0]);
		// The destroyed item's unit returns (2 becomes 3) and the demand is rechecked on the next
		// tick.
		Assert.Equal((3, game.gameTick + 1), (full.amount, full.checkTick));
		// This forester is placed without a road, so after two ticks its first unit demand is
		// parked at -1.
		Building lone = game.CreateBuilding(BuildingID.Forester, Age.LEVEL_1, FindSpot(), FloorIntVector2.NORTH, false, 0, P(0), Building.State.ACTIVE, false, false);
		UnitDemand demand = lone.unitDemands[0];
		Ticks(2);
		Assert.Equal(-1, demand.checkTick);
	}

	static FloorTileLayer FindSpot()
	{
		ValidityResult result = new ValidityResult();
		// First land layer in tile order where player 0 may build a north-facing forester; First
		// throws when there is none.
		return Game.instance.floorData.tiles.Cast<FloorTile>().Select(t => t.landLayer).First(l => Game.instance.IsValidBuildingPosition(P(0), l, BuildingID.Forester, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwnerOnly, false, ref result));
	}

	[Fact]
	public void CarrierAndWorkerWalkFromHeadquartersAndFieldIsHarvested()
	{
		Game game = Start();
		Building forester = BuildWithRoad(BuildingID.Forester, Building.State.ACTIVE);
		// The last land route is the road BuildWithRoad has just made.
		LandRoute road = game.landRoutes.Last();
		// The tree field goes on the first free neighbour of the forester's main layer and belongs
		// to the forester.
		FloorTileLayer fieldLayer = forester.occupierData.mainBaseLayer.GetNeighbours().First(IsFree);
		TreeField field = (TreeField)game.CreateStructure(StructureID.Tree_Field, fieldLayer, FloorIntVector2.NORTH, P(0), forester);
		Ticks(2);
		Unit worker = P(0).units.Single(u => u.typeId == UnitID.WORKER);
		// After two ticks the worker exists and still stands on the headquarters' flag.
		Assert.Same(P(0).headquarters.flag.layer, worker.layer);
		Ticks(40);
		// After 40 more ticks the road has its carrier, the worker has reached the forester's flag
		// and no unit demands remain.
		Assert.Same(road.unit, P(0).units.Single(u => u.typeId == UnitID.CARRIER));
		Assert.Same(forester, worker.workBuilding);
		Assert.Same(forester.flag.layer, worker.layer);
		Assert.Empty(P(0).unitDemands);
		float growth = field.GetGrowth();
		Ticks(100);
		// Growth rises by at least 0.1 over 100 ticks but stays below 0.99.
		Assert.InRange(field.GetGrowth(), growth + 0.1f, 0.99f);
		// At tick 601 the field must be fully grown, with the worker assigned to it.
		Ticks(601 - game.gameTick);
		Assert.True(field.IsFullyGrown());
		Assert.Same(worker, field.assignedUnit);
		// 40 ticks later the harvest is done: the field is free again, one wood is stored and
		// growth is back below 0.1.
		Ticks(40);
		Assert.Null(field.assignedUnit);
		Assert.True(field.lastHarvestedTick > 600);
		Assert.Equal(1, forester.storageData.GetCount(ItemID.Wood));
		Assert.True(field.GetGrowth() < 0.1f);
		// Destroying the road this way also removes its carrier from player 0's units.
		game.DestroyLandRoute(road, true);
		Assert.DoesNotContain(road.unit, P(0).units);
	}

	[Fact]
	public void DirtyEntityUpdatesThenLeaves()
	{
		Game game = Start();
		// A headquarters queued as dirty is updated and leaves the queue within one tick.
		game.dirtyEntities.AddLast(P(0).headquarters);
		Ticks(1);
		Assert.Empty(game.dirtyEntities);
	}

	[Fact]
	public void TimeUpFiresOnce()
	{
		// tickLimit 100 is spliced into the seed JSON; 150 frames run 50 past the limit, yet
		// RegisterTimeUp must be printed once, at tick 100.
		string output = HostRun.Run(NewGame.Replace("\"seed\":1", "\"seed\":1,\"tickLimit\":100") + "call CoreManager SetGameSpeed 3 true\nframes 150\n");
		Assert.Single(output.Split('\n'), l => l.StartsWith("RegisterTimeUp"));
		Assert.Contains("RegisterTimeUp - tick: 100", output);
		Assert.True(Game.instance.playerManager.isTimeUp);
	}
}
