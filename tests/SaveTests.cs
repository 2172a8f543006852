/*
 * Checks saving, loading and replay. A scripted game is saved, reloaded and compared by printed
 * summary, entity links and terrain heights, and DataEncoder encode and decode pairs run back to
 * back over one buffer. Versioned deserialisation, autosave slot trimming, replay queuing and
 * replay cancelling are checked directly on Game. Most tests start from NewGame, a fog-enabled
 * random game with one human and one AI.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Seed 1, 48x48, fog on (the third argument), then one frame.
	/// </summary>
	const string NewGame = "call CoreManager PlayRandomGameCo {\"seed\":1,\"width\":48,\"height\":48,\"players\":[{\"name\":\"Ann\"},{\"name\":\"Bot\",\"isAI\":true}]} \"\" true [] false\nframes 1\n";
	/// <summary>
	/// P0 places a Woodcutter under construction at 41,44 and a road over 41,43 and 41,42.
	/// </summary>
	const string BuildAndRoad = "call Game CreateBuilding Woodcutter LEVEL_1 @41,44 {\"x\":0,\"y\":1} false 0 P0 UNDER_CONSTRUCTION true false\ncall Game CreateRoad Road [\"@41,43\",\"@41,42\"] P0\n";
	/// <summary>
	/// Drags from 40.5 40.5 to 40.5 41.5 in sculpt mode and then leaves it.
	/// </summary>
	const string Sculpt = "call InputManager SetInputMode SCULPT\nmouse 40.5 40.5\nframes 1\ndown\nframes 1\nmouse 40.5 41.5\nframes 1\nup\nframes 1\ncall InputManager SetInputMode NONE\n";

	static SaveGameManager Saves => ResourceSingleton<SaveGameManager>.Instance;

	/// <summary>
	/// Takes the output from the last "tick " up to the next "\n&gt;" prompt, trimmed.
	/// </summary>
	static string Summary(string output) => output.Substring(output.LastIndexOf("tick ")).Split("\n>")[0].Trim();

	/// <summary>
	/// Per entity by uid: uid, type, base coord, then a building's flag uid, a land route's two
	/// flag uids and layer coords, or a flag's owner building uids; equal strings mean equal uids
	/// and cross-links.
	/// </summary>
	static string Links(Game game) => string.Join(";", game.entityDict.Values.OrderBy(e => e.uid).Select(e => e.uid + ":" + e.type + ":" + e.occupierData?.mainBaseLayer?.coord
		+ (e is Building b ? ":f" + b.flag?.uid : e is LandRoute r ? ":" + r.flag1?.uid + "-" + r.flag2?.uid + ":" + string.Join(",", r.layers.Select(l => l.coord)) : e is Flag f ? ":" + string.Join(",", f.ownerBuildings.Select(o => o.uid)) : "")));

	/// <summary>
	/// Every upper height value of every layer of every tile, in tile order.
	/// </summary>
	static string Heights(Game game) => string.Join(",", game.floorData.tiles.Cast<FloorTile>().SelectMany(t => t.layers).SelectMany(l => l.upperHeightData));

	[Fact]
	public void SaveThenLoadKeepsSummaryUidsLinksAndHeightsAndCarriesOn()
	{
		// Builds, sculpts, runs 200 frames, prints, then saves as "roundtrip".
		string before = Summary(HostRun.Run(NewGame + BuildAndRoad + Sculpt + "frames 200\nprint\ncall SaveGameManager Save roundtrip\n"));
		Game saved = Game.instance;
		string links = Links(saved), heights = Heights(saved);

		string after = HostRun.Run("call SaveGameManager LoadGame roundtrip\nframes 1\nprint\n");
		Game loaded = Game.instance;
		// The load builds a new Game instance instead of reusing the saved one.
		Assert.NotSame(saved, loaded);
		Assert.Equal(before, Summary(after));
		Assert.Equal(links, Links(loaded));
		Assert.Equal(heights, Heights(loaded));
		Assert.Same(loaded.playerManager.players[0], Player.me);
		Assert.All(loaded.playerManager.players, p => Assert.Same(p, p.headquarters.ownerData.owner));
		// The load itself is the last processed command.
		Assert.IsType<LoadGameUserCommand>(loaded.processedUserCommands.Last());

		int tick = loaded.gameTick;
		HostRun.Run("frames 100\n", false);
		// 100 frames move the loaded game on by 32 to 34 ticks, so it keeps running after the
		// load.
		Assert.InRange(loaded.gameTick, tick + 32, tick + 34);
	}

	[Fact]
	public void EveryEncodeDecodePairRoundTrips()
	{
		HostRun.Run(NewGame);
		// Each Encode returns the offset just past what it wrote, which becomes the next call's
		// start.
		byte[] buffer = new byte[64 * 1024];
		int end = DataEncoder.Encode(-7, buffer, 0);
		end = DataEncoder.Encode(1.5f, buffer, end);
		end = DataEncoder.Encode(true, buffer, end);
		end = DataEncoder.Encode((byte)200, buffer, end);
		end = DataEncoder.Encode(ulong.MaxValue, buffer, end);
		end = DataEncoder.Encode("héllo", buffer, end);
		// A null string is encoded and must decode back to null.
		end = DataEncoder.Encode((string)null, buffer, end);
		end = DataEncoder.Encode(BuildingID.Woodcutter, buffer, end);
		// Count 2: only bytes 1 and 2 are written.
		end = DataEncoder.Encode(new byte[] { 1, 2, 3, 4 }, buffer, end, 2);
		end = DataEncoder.Encode(new List<string> { "a", null }, buffer, end);
		end = DataEncoder.Encode(new[] { 3, -1 }, buffer, end);
		end = DataEncoder.Encode(new List<int> { 9 }, buffer, end);
		end = DataEncoder.EncodeDict(new Dictionary<ItemID, int> { { ItemID.Wood, 4 } }, buffer, end);
		end = DataEncoder.EncodeHash(new HashSet<TechID>(Game.instance.codex.techInfos.Select(t => t.typeId)), buffer, end);
		end = DataEncoder.EncodeObj((PlayerSpec)null, buffer, end);
		end = DataEncoder.EncodeObj(new PlayerSpec { name = "Ann", isAI = true }, buffer, end);
		end = DataEncoder.EncodeList(new List<FloorIntVector2> { new FloorIntVector2(1, 2) }, buffer, end);
		// Commands of two different types must decode back to their own types.
		end = DataEncoder.EncodeExtList(new List<UserCommand> { new LoadGameUserCommand { uid = 5 }, new DestroyStructureUserCommand { structureUId = 8, timestamp = 3 } }, buffer, end);
		end = DataEncoder.EncodeIntListDict(new Dictionary<int, List<ModInstance>> { { 7, new List<ModInstance> { new ModInstance { id = "m" } } } }, buffer, end);
		end = DataEncoder.EncodeEntities(Game.instance.playerManager.players[0].buildings, buffer, end);
		end = DataEncoder.EncodeObj(Game.instance.codex, buffer, end);

		// Decoding goes in the same order, each call returning the next read offset.
		int o = DataEncoder.Decode(out int i, buffer, 0);
		o = DataEncoder.Decode(out float f, buffer, o);
		o = DataEncoder.Decode(out bool b, buffer, o);
		o = DataEncoder.Decode(out byte by, buffer, o);
		o = DataEncoder.Decode(out ulong u, buffer, o);
		o = DataEncoder.Decode(out string s, buffer, o);
		o = DataEncoder.Decode(out string sNull, buffer, o);
		o = DataEncoder.Decode(out BuildingID id, buffer, o);
		o = DataEncoder.Decode(out byte[] bytes, buffer, o);
		o = DataEncoder.Decode(out List<string> strings, buffer, o);
		o = DataEncoder.Decode(out int[] ints, buffer, o);
		o = DataEncoder.Decode(out List<int> intList, buffer, o);
		o = DataEncoder.DecodeDict(out Dictionary<ItemID, int> dict, buffer, o);
		o = DataEncoder.DecodeHash(out HashSet<TechID> hash, buffer, o);
		o = DataEncoder.DecodeObj(out PlayerSpec none, buffer, o);
		o = DataEncoder.DecodeObj(out PlayerSpec spec, buffer, o);
		o = DataEncoder.DecodeList(out List<FloorIntVector2> coords, buffer, o);
		o = DataEncoder.DecodeExtList(out List<UserCommand> commands, buffer, o);
		o = DataEncoder.DecodeIntListDict(out Dictionary<int, List<ModInstance>> listDict, buffer, o);
		o = DataEncoder.DecodeEntities(out int[] uids, buffer, o);
		o = DataEncoder.DecodeObj(out Codex codex, buffer, o);

		Assert.Equal((-7, 1.5f, true, (byte)200, ulong.MaxValue, "héllo", (string)null, BuildingID.Woodcutter), (i, f, b, by, u, s, sNull, id));
		Assert.Equal(new byte[] { 1, 2 }, bytes);
		Assert.Equal(new List<string> { "a", null }, strings);
		Assert.Equal(new[] { 3, -1 }, ints);
		Assert.Equal(new List<int> { 9 }, intList);
		Assert.Equal(4, dict[ItemID.Wood]);
		Assert.Equal(Game.instance.codex.techInfos.Count, hash.Count);
		Assert.Null(none);
		Assert.Equal(("Ann", true), (spec.name, spec.isAI));
		Assert.Equal(new FloorIntVector2(1, 2), coords.Single());
		Assert.Equal(5, Assert.IsType<LoadGameUserCommand>(commands[0]).uid);
		Assert.Equal((8, 3), (Assert.IsType<DestroyStructureUserCommand>(commands[1]).structureUId, commands[1].timestamp));
		Assert.Equal("m", listDict[7].Single().id);
		Assert.Equal(Game.instance.playerManager.players[0].buildings.Select(x => x.uid), uids);
		// The final offset equal to end means each pair read exactly as much as it wrote.
		Assert.Equal(end, o);
		BuildingInfo woodcutter = codex.GetInfo<BuildingInfo>(EntityInfo.Type.BUILDING, (byte)BuildingID.Woodcutter);
		BuildingInfo original = Game.instance.codex.GetInfo<BuildingInfo>(EntityInfo.Type.BUILDING, (byte)BuildingID.Woodcutter);
		// The decoded codex matches on Woodcutter base offsets, level-1 costs and sea level.
		Assert.Equal(original.baseOffsets.Select(x => x.coord), woodcutter.baseOffsets.Select(x => x.coord));
		Assert.Equal(original.GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1).costs.Select(c => c.amount), woodcutter.GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1).costs.Select(c => c.amount));
		Assert.Equal(Game.instance.codex.terrainInfo.seaLevel, codex.terrainInfo.seaLevel);
	}

	[Fact]
	public void VersionGateSkipsAFieldAnOlderBundleDidNotWrite()
	{
		HostRun.Run(NewGame);
		// Bundle 1000 wrote no description (gate 1020) but did write the allowance (gate 447).
		byte[] buffer = new byte[64];
		// Three values are written; with bundle 1000 the gated description is not read, so the
		// allowance is read from the third value.
		int end = DataEncoder.Encode(TraderReputation.Friendly, buffer, 0);
		end = DataEncoder.Encode(100, buffer, end);
		end = DataEncoder.Encode(2, buffer, end);
		Game.instance.currentBundleVersion = 1000;
		TraderReputationLevelInfo info = new TraderReputationLevelInfo();
		// Deserialise consumes exactly the three values and leaves the description "".
		Assert.Equal(end, info.Deserialise(buffer, 0));
		Assert.Equal(("", 2), (info.benefitDescrStr, info.tradeTerminalAllowanceIncrease));
	}

	[Fact]
	public void AutosaveReusingASlotTrimsCommandsOlderThanItsLastTick()
	{
		HostRun.Run(NewGame);
		Game game = Game.instance;
		game.gameTick = 1200;
		// A first autosave to slot 2 at tick 1200 marks that slot's tick.
		Saves.Save("auto2", true, 2);
		// One command older than 1200 and one newer.
		game.sinceOldestAutoSaveProcessedUserCommands.AddRange(new[] { new LoadGameUserCommand { timestamp = 1100 }, new LoadGameUserCommand { timestamp = 1300 } });
		game.gameTick = 3600;
		// A second save to slot 2 at tick 3600 records 1200 as the tick to trim from and 3600 as
		// the slot's tick.
		Saves.Save("auto2", true, 2);
		Assert.Equal((1200, 3600), (game.clearOldestAutoSaveCommandTick, game.autosaveIdTickDict[2]));
		Assert.Equal(Saves.lastTempGameBufferLength, game.lastSaveGameData.Length);

		// Processing a sculpt command applies the trim: the mark resets to -1 and the 1100 command
		// is gone.
		HostRun.Run(Sculpt, false);
		Assert.Equal(-1, game.clearOldestAutoSaveCommandTick);
		Assert.DoesNotContain(game.sinceOldestAutoSaveProcessedUserCommands, c => c.timestamp < 1200);
		Assert.All(game.sinceLastAutoSaveProcessedUserCommands, c => Assert.True(c.timestamp >= 3600));
	}

	[Fact]
	public void ReplayQueuesCommandsPerTimestampInOrderAndCompletes()
	{
		// Two sculpts at different spots, 60 frames apart, then a save.
		HostRun.Run(NewGame + Sculpt + "frames 60\n" + Sculpt.Replace("40.5 40", "42.5 38").Replace("40.5 41", "42.5 39") + "frames 30\ncall SaveGameManager Save replay\n");
		Game original = Game.instance;
		// Only commands with a positive timestamp.
		List<UserCommand> recorded = original.processedUserCommands.Where(c => c.timestamp > 0).ToList();
		Assert.Equal(2, recorded.OfType<DoSculptUserCommand>().Count());

		HostRun.Run("call SaveGameManager ReplayGame replay\nframes 1\n");
		Game replay = Game.instance;
		List<UserCommand> future = new List<UserCommand>();
		replay.GetFutureCommands(ref future);
		// The replay's future commands keep the original processing order, and their timestamps
		// are ascending.
		Assert.Equal(original.processedUserCommands.Select(c => c.uid).Where(uid => future.Any(f => f.uid == uid)), future.Select(c => c.uid));
		Assert.Equal(future.Select(c => c.timestamp).OrderBy(t => t), future.Select(c => c.timestamp));

		string output = HostRun.Run("frames 300\n", false);
		// After 300 frames the replay has finished and the mode is back to DEFAULT.
		Assert.Contains("Replay has completed", output);
		Assert.Equal(Game.PlaybackMode.DEFAULT, replay.playbackMode);
		Assert.Equal(Heights(original), Heights(replay));
		// The finished replay leaves the game paused; speed 1 resumes it so later tests don't
		// start paused.
		Assert.True(CoreManager.instance.IsPaused());
		CoreManager.instance.SetGameSpeed(1, false);
	}

	[Fact]
	public void ReplayOfAResearchAllSandboxGivesEveryPlayerEveryTech()
	{
		HostRun.Run("call CoreManager PlaySandbox null {\"techResearchSetting\":\"ALL\",\"mapGenerationSettings\":{\"seed\":1,\"width\":40,\"height\":40,\"players\":[{\"name\":\"Ann\"},{\"name\":\"Bot\",\"isAI\":true}]}} 0 [] false\n"
			+ "frames 1\ncall SaveGameManager Save replayall\ncall SaveGameManager ReplayGame replayall\nframes 1\n");
		Assert.Equal(Game.PlaybackMode.REPLAY, Game.instance.playbackMode);
		// The replayed sandbox again researches Shipbuilding three times for each player.
		Assert.All(Game.instance.playerManager.players, p => Assert.Equal(3, p.researchedTechCountDict[TechID.Shipbuilding]));
	}

	[Fact]
	public void CancelReplayKeepsCommandsAtOrBeforeTheTick()
	{
		HostRun.Run(NewGame);
		Game game = Game.instance;
		game.playbackMode = Game.PlaybackMode.REPLAY;
		// Ticks 5, 2, 3 and 4 each get one command.
		foreach (int tick in new[] { 5, 2, 3, 4 })
			game.allUserCommandsTimestampDict[tick] = new List<UserCommand> { new LoadGameUserCommand { timestamp = tick } };
		game.gameTick = 3;
		// At tick 3, ticks 2 and 3 are kept and 4 and 5 dropped, and the mode goes back to
		// DEFAULT.
		game.CancelReplay();
		Assert.Equal(new[] { 2, 3 }, game.allUserCommandsTimestampDict.Keys.OrderBy(k => k));
		Assert.Equal(Game.PlaybackMode.DEFAULT, game.playbackMode);
	}
}
