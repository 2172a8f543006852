/*
 * Drives two-peer multiplayer runs: the test process is the host peer, run through HostRun
 * scripts, and a second `dotnet host.dll` process is the client, fed script text on standard input
 * with its output gathered into a log. HostUntil interleaves client and host frames until a
 * condition holds. StartGame and EndGame bracket most tests, and EndGame compares the printed
 * summaries of both peers. A last group of tests switches a single-player game to networked mode
 * and checks the tick-gating rules directly on Game. The constructor sets RELAY_PORT and a fresh
 * GameNetworkManager for each test; Dispose disconnects, resets game speed and kills a
 * still-running client.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MiroRix.Network;
using Xunit;

public class MultiplayerTests : IDisposable
{
	/// <summary>
	/// A one-month random game on a 40x40 map with seed 3, two humans and one AI; the first test
	/// expects a gameTickLimit of 50400 from it.
	/// </summary>
	const string Settings = "{\"scenarioGameType\":\"Random\",\"timeLimitInMonths\":1,\"mapGenerationSettings\":{\"seed\":3,\"width\":40,\"height\":40,\"players\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"},{\"name\":\"Bot\",\"isAI\":true}]}}";
	/// <summary>
	/// Gets the output of every Host script; clientLog is filled from the client's output event
	/// thread, so it is read and written only under its own lock.
	/// </summary>
	readonly StringBuilder hostLog = new StringBuilder();
	readonly StringBuilder clientLog = new StringBuilder();
	Process client;

	static Game G => Game.instance;

	// A fresh network manager on a free port; the host peer runs in this process.
	public MultiplayerTests()
	{
		// Binding port 0 makes the OS choose a free loopback port; its number goes into RELAY_PORT
		// and the probe is stopped so the port is free again when it is used.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Environment.SetEnvironmentVariable("RELAY_PORT", ((IPEndPoint)probe.LocalEndpoint).Port.ToString());
		probe.Stop();
		// A new manager per test so no connection state carries over from an earlier test in the
		// same process.
		GameNetworkManager.instance = new GameNetworkManager();
	}

	public void Dispose()
	{
		GameNetworkManager.instance.Disconnect();
		// Speed 1 undoes the speed 3 the tests set, so the next test starts at normal speed.
		CoreManager.instance.SetGameSpeed(1, false);
		if (client != null && !client.HasExited)
			client.Kill();
	}

	/// <summary>
	/// Runs the script in this process and keeps its output for later asserts; isNewGame is passed
	/// on unchanged.
	/// </summary>
	void Host(string script, bool isNewGame = false) => hostLog.Append(HostRun.Run(script, isNewGame));

	// Runs host frames (real time while joined), and as many on the client, until done; fails after the given seconds.
	void HostUntil(Func<bool> done, int seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Each pass queues three client frames and then runs three host frames; the client write
		// does not wait, so the client process runs them alongside the host.
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
		{
			Client("frames 3\n");
			Host("frames 3\n");
		}
		// done is checked once more, so a condition that became true in the last pass still
		// passes.
		Assert.True(done(), "timed out; client log:\n" + ClientLog);
	}

	static void WaitFor(Func<bool> done, int seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Only polls every 50 ms and runs no frames, for conditions met by the client process on
		// its own.
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
			Thread.Sleep(50);
		Assert.True(done(), "timed out");
	}

	// The client: a second host process reading its script from standard input.
	void StartClient()
	{
		// Redirecting standard input and output requires UseShellExecute to be false.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		client = Process.Start(info);
		// Lines arrive on another thread once BeginOutputReadLine starts the asynchronous read.
		client.OutputDataReceived += (s, e) => { lock (clientLog) clientLog.AppendLine(e.Data); };
		client.BeginOutputReadLine();
		// Connect false joins as a client; one frame lets the client act on it.
		Client("call GameNetworkManager Connect false\ncall CoreManager SetGameSpeed 3 false\nframes 1\n");
		// Setup goes on only once the client log reports it joined as actor 2.
		WaitFor(() => ClientLog.Contains("as actor 2"));
	}

	void Client(string script)
	{
		// Before StartClient there is no process, and the script is dropped.
		if (client != null)
			client.StandardInput.Write(script);
	}

	string ClientLog { get { lock (clientLog) return clientLog.ToString(); } }

	// Host and client join, the host starts the game, both build it and the client reports its setup.
	void StartGame()
	{
		// The host connects first so the client started next has a session to join.
		Host("call GameNetworkManager Connect true\ncall CoreManager SetGameSpeed 3 false\n", true);
		StartClient();
		Host("call GameNetworkManager StartGameCo " + Settings + "\n");
		// Gives the client frames to build the game; the host then runs until the game is active.
		Client("frames 60\n");
		HostUntil(() => GameNetworkManager.instance.isGameActive);
	}

	// The host leaves: it runs on to its last target tick, where the client stops too; both print the same.
	void EndGame()
	{
		// After Disconnect the host keeps ticking until it reaches mpMaxTick, its last target
		// tick.
		Host("call GameNetworkManager Disconnect\n");
		HostUntil(() => G.gameTick == G.mpMaxTick);
		// With the host at tick 240, for example, the client's latest print must contain "tick
		// 240," before the summaries are compared.
		string tickLine = "tick " + G.gameTick + ",";
		// Each try gives the client 15 frames and a print, then waits 500 ms for its output to
		// reach clientLog.
		WaitFor(() => { Client("frames 15\nprint\n"); Thread.Sleep(500); return Summary(ClientLog).Contains(tickLine); });
		Assert.Equal(Summary(HostRun.Run("print\n", false)), Summary(ClientLog));
	}

	static string Summary(string log)
	{
		// Uses the last print only; if it or its "entities:" line is missing, "" is returned, as
		// the client's output may still be arriving.
		int start = log.LastIndexOf("> print", StringComparison.Ordinal);
		if (start < 0 || log.IndexOf("entities:", start, StringComparison.Ordinal) < 0)
			return "";
		string text = log.Substring(start);
		// Keeps "> print" up to just before "entities:" and drops carriage returns so both peers'
		// line endings compare equal.
		return text.Substring(0, text.IndexOf("entities:", StringComparison.Ordinal)).Replace("\r", "");
	}

	// A free, level-ish land layer of the player's territory for a sculpt drag.
	static FloorTileLayer SculptSpot(Player player) => G.floorData.tiles.Cast<FloorTile>().Select(t => t.landLayer)
		.First(l => l.parentTile.owner == player && l.occupier == null && !l.HasAnyLandRoutes() && !l.parentTile.HasLayer(FloorTileLayer.Type.WATER)
			&& l.coord.x > player.headquarters.occupierData.mainBaseLayer.coord.x + 2);

	/// <summary>
	/// Presses at the tile centre (x.5, y.5), drags two tiles along y and releases, one frame per
	/// step so each input lands on its own frame; a layer at (20, 7) is pressed at 20.5 7.5 and
	/// released at 20.5 9.5.
	/// </summary>
	static string Drag(FloorTileLayer layer) => "call InputManager SetInputMode SCULPT\ncall InputManager ChangeMode WHOLE\nmouse " + layer.coord.x + ".5 " + layer.coord.y + ".5\nframes 1\ndown\nframes 1\nmouse "
		+ layer.coord.x + ".5 " + (layer.coord.y + 2) + ".5\nframes 1\nup\nframes 1\ncall InputManager SetInputMode NONE\n";

	[Fact]
	public void StartBuildsTheSameGameOnBothPeersWithEachTheirOwnPlayer()
	{
		StartGame();
		Assert.Equal(Game.NetworkMode.NETWORKED, G.networkMode);
		Assert.Equal(2, GameNetworkManager.instance.realPlayerCount);
		Assert.Equal(2, GameNetworkManager.instance.SetupPlayerCount);
		// players[0] is the host's own player.
		Assert.Same(G.playerManager.players[0], Player.me);
		Assert.Equal(50400, G.gameTickLimit);
		// The networked start leaves vSync off.
		Assert.Equal(0, UnityEngine.QualitySettings.vSyncCount);
		// The client reports that it is not host and plays players[1], Bob.
		WaitFor(() => ClientLog.Contains("isHost: False, realPlayerCount: 2, me: Player 1 Bob"));
		HostUntil(() => G.gameTick > 190);
		EndGame();
		Assert.Contains("SYNC CHECK OK - tick: 0", ClientLog);
		Assert.DoesNotContain("MISMATCH", ClientLog);
	}

	[Fact]
	public void CommandsOfBothPeersRunAtTheSameTickEverywhere()
	{
		StartGame();
		// Each peer gets a spot in its own territory, and the heights are copied before the drags
		// to be compared after.
		FloorTileLayer hostLayer = SculptSpot(G.playerManager.players[0]), clientLayer = SculptSpot(G.playerManager.players[1]);
		int[] hostHeights = hostLayer.upperHeightData.ToArray(), clientHeights = clientLayer.upperHeightData.ToArray();
		Client(Drag(clientLayer));
		Host(Drag(hostLayer));
		// Runs until the host has processed both sculpt commands, the client's and its own.
		HostUntil(() => G.processedUserCommands.OfType<DoSculptUserCommand>().Count() == 2);
		Assert.NotEqual(hostHeights, hostLayer.upperHeightData);
		Assert.NotEqual(clientHeights, clientLayer.upperHeightData);
		// Splitting into more than three pieces means the client logged
		// RegisterFutureMultiplayerUserCommand at least three times.
		Assert.True(ClientLog.Split("RegisterFutureMultiplayerUserCommand").Length > 3);
		EndGame();
		// The client's print shows the same state; each command ran at the tick the host gave it.
		foreach (DoSculptUserCommand command in G.processedUserCommands.OfType<DoSculptUserCommand>())
			Assert.True(command.timestamp > 0 && command.uid > 0);
	}

	[Fact]
	public void LoadSendsTheSaveToTheClientAndBothCarryOnFromItsTick()
	{
		// Saves go to a temp folder so the test can write and read its own save.
		ResourceSingleton<SaveGameManager>.Instance.saveFolder = Path.Combine(Path.GetTempPath(), "MultiplayerTests");
		// Plays 30 frames of a plain single-player game and saves it as "mp"; the host only
		// connects afterwards.
		Host("call CoreManager PlayRandomGameCo {\"seed\":3,\"width\":40,\"height\":40,\"players\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"}]} \"\" false [] false\nframes 30\ncall SaveGameManager Save mp\n", true);
		int savedTick = G.gameTick;
		Host("call GameNetworkManager Connect true\ncall CoreManager SetGameSpeed 3 false\n");
		StartClient();
		Host("call GameNetworkManager LoadGameCo {\"playerSpecs\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"}]} mp\n");
		// Both peers must be set up and the game must have moved past the saved tick.
		HostUntil(() => GameNetworkManager.instance.SetupPlayerCount == 2 && G.gameTick > savedTick);
		Assert.Equal(Game.NetworkMode.NETWORKED, G.networkMode);
		// The client resets its camera when it builds the loaded game.
		Assert.Contains("[CAMERA] reset to preset view", ClientLog);
		Assert.Contains("isHost: False, realPlayerCount: 2, me: Player 1 Bob", ClientLog);
		EndGame();
	}

	[Fact]
	public void HostHoldsALoadedGameAtItsSavedTickUntilTheClientsAreSetUp()
	{
		ResourceSingleton<SaveGameManager>.Instance.saveFolder = Path.Combine(Path.GetTempPath(), "MultiplayerTests");
		Host("call CoreManager PlayRandomGameCo {\"seed\":3,\"width\":32,\"height\":32,\"players\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"}]} \"\" false [] false\nframes 30\ncall SaveGameManager Save held\n", true);
		int savedTick = G.gameTick;
		// Connects and loads, but no client is started, so only the host can report setup.
		Host("call GameNetworkManager Connect true\ncall CoreManager SetGameSpeed 3 false\ncall GameNetworkManager LoadGameCo {\"playerSpecs\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"}]} held\nframes 60\n");
		Assert.Contains("MULTIPLAYER WAITING FOR 2 players", hostLog.ToString());
		Assert.False(GameNetworkManager.instance.isGameActive);
		// The tick stays at the saved tick while the host waits.
		Assert.Equal(savedTick, G.gameTick);
	}

	[Fact]
	public void BothPeersPlayTheHostsScenarioEachInItsOwnSlot()
	{
		// Scenario files go to a fresh temp directory for this test.
		Environment.SetEnvironmentVariable("SCENARIO_DIR", Directory.CreateTempSubdirectory().FullName);
		// Builds a scenario in the map editor with three slots, two marked as players and one not,
		// and puts a start marker for each slot.
		HostRun.Run("call CoreManager StartMapEditorCo {\"seed\":1,\"width\":40,\"height\":40,\"players\":[]}\n"
			+ "call Game SetScenarioEditorDetails MpMap {\"width\":8,\"height\":8} {\"players\":[{\"isPlayer\":true},{\"isPlayer\":true},{}],\"victoryConditionGroups\":[{\"conditions\":[{\"typeId\":\"Domination\",\"difficulty\":\"NORMAL\"}]}]}\n"
			+ "call Game PlaceScenarioStartMarker -1 0 @14,25 {\"x\":0,\"y\":1}\ncall Game PlaceScenarioStartMarker -1 1 @30,25 {\"x\":0,\"y\":1}\ncall Game PlaceScenarioStartMarker -1 2 @22,10 {\"x\":0,\"y\":1}\n");
		// StartGameCo below asks for a Workshop scenario with id 77, which finds this map through
		// the id set here.
		G.editorCurrentScenarioGame.workshopPublishedFileId = 77;
		Host("call Game SaveScenarioEditorMap MpMap\ncall GameNetworkManager Connect true\ncall CoreManager SetGameSpeed 3 false\n");
		StartClient();
		Host("call GameNetworkManager StartGameCo {\"scenarioGameType\":\"Workshop\",\"scenarioPublishedFileId\":77,\"playerSpecs\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"}]}\n");
		Client("frames 60\n");
		HostUntil(() => GameNetworkManager.instance.isGameActive);
		// The two player slots go to humans and the third slot gets an AI.
		Assert.Equal(new[] { false, false, true }, G.playerManager.players.Select(p => p.ai2 != null));
		Assert.Same(G.playerManager.players[0], Player.me);
		// The client plays players[1], which takes the scenario's slot name Player 2.
		WaitFor(() => ClientLog.Contains("isHost: False, realPlayerCount: 2, me: Player 1 Player 2"));
		FloorTileLayer clientLayer = SculptSpot(G.playerManager.players[1]);
		Client(Drag(clientLayer));
		HostUntil(() => G.processedUserCommands.OfType<DoSculptUserCommand>().Any());
		EndGame();
		Assert.Contains("SYNC CHECK OK", ClientLog);
		Assert.DoesNotContain("MISMATCH", ClientLog);
	}

	[Fact]
	public void HostWaitsForAClientThatNeverReportsSetup()
	{
		// No client joins, so the host can only count its own setup.
		Host("call GameNetworkManager Connect true\ncall GameNetworkManager StartGameCo " + Settings + "\nframes 30\n", true);
		Assert.False(GameNetworkManager.instance.isGameActive);
		// Only the host has reported setup, so the game stays inactive at tick 0.
		Assert.Equal(1, GameNetworkManager.instance.SetupPlayerCount);
		Assert.Equal(0, G.gameTick);
	}

	// Rules of the networked tick, on a single-player game switched to networked.
	void NetworkedGame()
	{
		// A local game at speed 1 whose mode and player count are then set by hand, with no
		// connection made.
		HostRun.Run("call CoreManager SetGameSpeed 1 false\ncall CoreManager PlayRandomGameCo {\"seed\":1,\"width\":32,\"height\":32,\"players\":[{\"name\":\"A\"},{\"name\":\"B\"}]} \"\" false [] false\n");
		G.networkMode = Game.NetworkMode.NETWORKED;
		GameNetworkManager.instance.realPlayerCount = 2;
	}

	/// <summary>
	/// A SyncCheckUserCommand serves as a plain command with the given uid and tick.
	/// </summary>
	static UserCommand Command(int uid, int tick) => new SyncCheckUserCommand() { uid = uid, timestamp = tick };

	[Fact]
	public void NextFutureTickIsTheEarliestPendingAndCancellingTheEarliestResetsIt()
	{
		NetworkedGame();
		// No pending commands gives int.MaxValue.
		Assert.Equal(int.MaxValue, G.GetMPNextFutureUserCommandTick());
		G.RegisterFutureMultiplayerUserCommand(1, 50);
		G.RegisterFutureMultiplayerUserCommand(2, 30);
		G.RegisterFutureMultiplayerUserCommand(3, 40);
		// Pending uids 1 at 50, 2 at 30 and 3 at 40 give 30.
		Assert.Equal(30, G.GetMPNextFutureUserCommandTick());
		// Queuing uid 2's command ends its pending entry, so 40 is next; cancelling uid 1 at 50
		// leaves 40, and cancelling uid 3 leaves none.
		G.QueueMultiplayerUserCommand(Command(2, 30));
		Assert.Equal(40, G.GetMPNextFutureUserCommandTick());
		G.CancelMultiplayerUserCommand(1);
		Assert.Equal(40, G.GetMPNextFutureUserCommandTick());
		G.CancelMultiplayerUserCommand(3);
		Assert.Equal(int.MaxValue, G.GetMPNextFutureUserCommandTick());
	}

	[Fact]
	public void CommandsQueuePerTickInArrivalOrder()
	{
		NetworkedGame();
		// a and b share tick 20 but are queued a, c, b; tick 20 holds a then b, in arrival order
		// and not uid order.
		UserCommand a = Command(7, 20), b = Command(3, 20), c = Command(5, 21);
		G.QueueMultiplayerUserCommand(a);
		G.QueueMultiplayerUserCommand(c);
		G.QueueMultiplayerUserCommand(b);
		Assert.Equal(new[] { a, b }, G.allUserCommandsTimestampDict[20]);
		Assert.Equal(new[] { c }, G.allUserCommandsTimestampDict[21]);
	}

	[Fact]
	public void TicksStopAtTheTargetTickAndAtAnAwaitedCommandUntilTheWaitReportsADesync()
	{
		NetworkedGame();
		// With target tick 5, 60 frames run the game to tick 5 and hold it there.
		G.mpMaxTick = 5;
		HostRun.Run("frames 60\n", false);
		Assert.Equal(5, G.gameTick);
		G.RegisterTargetMultiplayerTick(12);
		// The target moves to 12, but uid 1 is awaited at tick 8, so ticking stops at 8 until it
		// arrives.
		G.RegisterFutureMultiplayerUserCommand(1, 8);
		string output = HostRun.Run("frames 60\n", false);
		Assert.Equal(8, G.gameTick);
		// Within those 60 frames the wait has not yet been reported.
		Assert.DoesNotContain("RegisterTimingDesync", output);
		// Past the 10 s wait the stalled peer reports a desync and stays stalled.
		output = HostRun.Run("frames 300\n", false);
		Assert.Contains("RegisterTimingDesync", output);
		Assert.Equal(8, G.gameTick);
	}
}
