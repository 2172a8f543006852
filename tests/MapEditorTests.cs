/*
 * Tests the map editor: an empty 40x40 editor game, each scenario verification error, the god-mode
 * sculpt, brush and crashed-ship tools, and saving a scenario and playing it. Editor starts a
 * fresh editor game and may apply Details, which sets up a two-player Domination scenario with
 * start markers at (14,25) and (30,25). Run then continues on that same Game. The tests that save
 * point SCENARIO_DIR at a new temporary directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using VE = ScenarioGameVerificationError.Type;

public class MapEditorTests
{
	/// <summary>
	/// Sets a scenario with one playable and one non-playable player and one Domination condition.
	/// It then places start markers for players 0 and 1 facing north.
	/// </summary>
	const string Details = "call Game SetScenarioEditorDetails MyMap {\"width\":8,\"height\":8} {\"players\":[{\"isPlayer\":true},{\"isPlayer\":false}],\"victoryConditionGroups\":[{\"conditions\":[{\"typeId\":\"Domination\",\"difficulty\":\"NORMAL\"}]}]}\n"
		+ "call Game PlaceScenarioStartMarker -1 0 @14,25 {\"x\":0,\"y\":1}\ncall Game PlaceScenarioStartMarker -1 1 @30,25 {\"x\":0,\"y\":1}\n";

	static Game Editor(string script = "")
	{
		HostRun.Run("call CoreManager StartMapEditorCo {\"seed\":1,\"width\":40,\"height\":40,\"players\":[]}\nframes 1\n" + script);
		return Game.instance;
	}

	/// <summary>
	/// Continues on the current Game without creating a new one.
	/// </summary>
	static string Run(string script) => HostRun.Run(script, false);

	static FloorTileLayer L(int x, int y) => Game.instance.floorData.GetLandLayer(new FloorIntVector2(x, y));

	/// <summary>
	/// Any lines in before, such as key LeftShift, run after the pointer arrives and before the
	/// press.
	/// </summary>
	static string Click(float x, float y, string before = "") => "mouse " + x + " " + y + "\nframes 1\n" + before + "down\nframes 1\nup\nframes 1\n";

	/// <summary>
	/// Returns only the error types, in the order VerifyScenarioEditor reports them.
	/// </summary>
	static List<VE> Verify() => Game.instance.VerifyScenarioEditor().Select(e => e.type).ToList();

	[Fact]
	public void EditorStartsOwnedByTheMapEditorAndVerifiesOnceItsScenarioIsSet()
	{
		Game game = Editor();
		Assert.Equal(Game.Mode.MAP_EDITOR, game.mode);
		// Every tile is owned by, and visible to, Player.mapEditor.
		Assert.All(game.floorData.tiles.Cast<FloorTile>(), t => Assert.True(t.owner == Player.mapEditor && t.fogOfWars[Player.mapEditor.gameId] == FloorTile.FogOfWar.VISIBLE));
		// A bare editor reports these four errors, in this order.
		Assert.Equal(new[] { VE.No_Playable_Players, VE.No_Title, VE.No_Thumbnail, VE.No_Victory_Conditions }, Verify());
		Assert.False(game.editorCurrentScenarioGame.isVerifiedPlayable);

		Run(Details + "call Game RefreshScenarioEditorMapVerification\n");
		Assert.True(game.editorCurrentScenarioGame.isVerifiedPlayable);
		Assert.Equal(L(14, 25), game.editorCurrentScenarioGame.scenarioData.players[0].GetStartMarker().occupierData.mainBaseLayer);
	}

	/// <summary>
	/// Each case starts from Details, which verifies with no errors, then makes one change. Two
	/// mountain mines are added for every case. The assertion then requires exactly that one error
	/// type; only in the unreachable case is the mine at (32,10) marked invalid.
	/// </summary>
	[Theory]
	[InlineData(VE.Unset_Starting_Player_Position)]
	[InlineData(VE.Invalid_Starting_Player_Position)]
	[InlineData(VE.No_Playable_Players)]
	[InlineData(VE.No_Title)]
	[InlineData(VE.No_Thumbnail)]
	[InlineData(VE.No_Victory_Conditions)]
	[InlineData(VE.Domination_No_Enemies)]
	[InlineData(VE.Cash_Goal_No_Market)]
	[InlineData(VE.Victory_Point_Goal_No_Runestones)]
	[InlineData(VE.Recover_Crashed_Colony_Ship_Goal_No_Crashed_Colony_Ships)]
	[InlineData(VE.Unreachable_Mountain_Mines)]
	public void EachVerificationErrorComesFromItsOwnCause(VE type)
	{
		Game game = Editor(Details);
		ScenarioGame scenario = game.editorCurrentScenarioGame;
		ScenarioData data = scenario.scenarioData;
		List<ScenarioVictoryCondition> conditions = data.victoryConditionGroups[0].conditions;
		void Goal(ScenarioVictoryID id) => conditions.Add(new ScenarioVictoryCondition() { typeId = id, difficulty = ScenarioDifficulty.NORMAL });
		Assert.Empty(Verify());
		switch (type)
		{
			// A player added with no start marker.
			case VE.Unset_Starting_Player_Position: data.players.Add(new ScenarioPlayer()); break;
			// Moves player 1's marker to (6,30).
			case VE.Invalid_Starting_Player_Position: game.PlaceScenarioStartMarker(-1, 1, L(6, 30), FloorIntVector2.NORTH); break;
			case VE.No_Playable_Players: data.players[0].isPlayer = false; break;
			case VE.No_Title: scenario.title = ""; break;
			// A 0x0 thumbnail counts as no thumbnail.
			case VE.No_Thumbnail: scenario.thumbnail = new Texture2D(0, 0); break;
			case VE.No_Victory_Conditions: data.timeLimitInMonths = 3; break;
			// Removing the second player leaves Domination with no enemy.
			case VE.Domination_No_Enemies: data.players.RemoveAt(1); break;
			case VE.Cash_Goal_No_Market: Goal(ScenarioVictoryID.Cash_Money_Balance); data.isMarketEnabled = false; break;
			case VE.Victory_Point_Goal_No_Runestones: Goal(ScenarioVictoryID.Victory_Points); break;
			case VE.Recover_Crashed_Colony_Ship_Goal_No_Crashed_Colony_Ships: Goal(ScenarioVictoryID.Recover_Crashed_Colony_Ship); break;
			// This rock is the only change in this case, and the mine at (32,10) becomes invalid.
			case VE.Unreachable_Mountain_Mines: game.CreateFlora(FloraID.Rock_Small, L(32, 12), FloorIntVector2.NORTH); break;
		}
		MountainNaturalResourceMine reachable = (MountainNaturalResourceMine)game.CreateFlora(FloraID.MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A, L(16, 30), FloorIntVector2.NORTH);
		Flora mine = game.CreateFlora(FloraID.MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A, L(32, 10), FloorIntVector2.NORTH);
		Assert.Equal(new[] { type }, Verify());
		Assert.False(scenario.isVerifiedPlayable);
		Assert.False(reachable.isInvalid);
		Assert.Equal(type == VE.Unreachable_Mountain_Mines, ((MountainNaturalResourceMine)mine).isInvalid);
		// The multiplayer rule asks for two counted players.
		if (type == VE.No_Playable_Players)
		{
			// The chained assignment sets both flags to true; one playable player still gives the
			// same error.
			data.players[0].isPlayer = data.isDesignedForMultiplayer = true;
			Assert.Equal(new[] { type }, Verify());
		}
	}

	[Fact]
	public void StartLayerWhoseMarkerIsGoneIsUnsetForLooseAndTeamPlayers()
	{
		Game game = Editor(Details);
		ScenarioData data = game.editorCurrentScenarioGame.scenarioData;
		// Player 1's marker is gone, and a team player is added with a start layer reference but
		// no marker. Each of the two counts once.
		game.DestroyUtility(data.players[1].GetStartMarker());
		data.teams.Add(new ScenarioTeam() { players = new List<ScenarioPlayer>() { new ScenarioPlayer() { hqStartingLayerRef = L(20, 25).GetRef() } } });
		Assert.Equal(2, Verify().Count(t => t == VE.Unset_Starting_Player_Position));
	}

	[Fact]
	public void BlockSculptRaisesDraggedTilesAndCancelRestores()
	{
		Game game = Editor("call InputManager SetInputMode GOD_BLOCK_SCULPT\n");
		int[] before = (int[])L(16, 6).upperHeightData.Clone(), side = (int[])L(15, 9).upperHeightData.Clone();
		// A drag of one unit up is 19 height steps; each block keeps its shape.
		for (int i = 0; i < 9; i++)
			Run("mouse " + (15 + i / 3) + ".5 " + (5 + i % 3) + ".5\nframes 1\ndown\nframes 1\nmouse " + (15 + i / 3) + ".5 " + (6 + i % 3) + ".5\nframes 1\nup\nframes 1\n");
		// The loop drags each of the nine tiles with x from 15 to 17 and y from 5 to 7 up by one
		// unit. Shown and stored heights then match, and in MAP_EDITOR mode no command is
		// recorded.
		Assert.Equal(before.Select(h => h + 19), L(16, 6).upperHeightData);
		Assert.Equal(L(16, 6).upperHeightData, L(16, 6).renderUpperHeightData);
		Assert.Empty(game.processedUserCommands);

		// A two-unit drag on (15,9) followed by cancel leaves its heights as they were.
		Run("mouse 15.5 9.5\nframes 1\ndown\nframes 1\nmouse 15.5 11.5\nframes 1\ncancel\nframes 1\nup\nframes 1\n");
		Assert.Equal(side, L(15, 9).upperHeightData);

		// In DEV mode a completed drag is recorded as a sculpt command.
		game.mode = Game.Mode.DEV;
		// After switching to DEV mode the same one-unit drag records exactly one
		// DoSculptUserCommand and raises the tile by 19.
		Run("mouse 15.5 9.5\nframes 1\ndown\nframes 1\nmouse 15.5 10.5\nframes 1\nup\nframes 1\n");
		Assert.IsType<DoSculptUserCommand>(Assert.Single(game.processedUserCommands));
		Assert.Equal(side.Select(h => h + 19), L(15, 9).upperHeightData);

		// Scrolling steps the mode and wraps; the size stays within 1..5.
		InputGodBlockSculptState state = (InputGodBlockSculptState)InputManager.instance.currentState;
		// Scrolling down once gives VERTEX. A requested size of 9 is stored as 5, read through
		// reflection because sculptCount is private.
		Run("scroll -1\nframes 1\nscroll 0\ncall InputManager ChangeSculptSize 9\n");
		Assert.Equal(InputGodBlockSculptState.SculptMode.VERTEX, state.sculptMode);
		Assert.Equal(5, typeof(InputGodBlockSculptState).GetField("sculptCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(state));
	}

	[Fact]
	public void BrushClearsOnlyFilteredKindsInsideItsRadius()
	{
		Game game = Editor();
		Flora near = game.CreateFlora(FloraID.Oak, L(30, 8), FloorIntVector2.NORTH), edge = game.CreateFlora(FloraID.Oak, L(31, 9), FloorIntVector2.NORTH);
		Flora far = game.CreateFlora(FloraID.Oak, L(33, 8), FloorIntVector2.NORTH), rock = game.CreateFlora(FloraID.Rock_Small, L(30, 9), FloorIntVector2.NORTH);
		Flora tree = game.CreateFlora(FloraID.Oak, L(2, 30), FloorIntVector2.NORTH);
		WaterContent fish = game.CreateWaterContent(WaterContentID.Fish, L(4, 30));
		// With rock and fish filters off, the first click removes the oaks at (30,8) and (31,9)
		// but leaves the oak at (33,8) and the rock. The second click removes the tree at (2,30)
		// but keeps the fish at (4,30).
		Run("call InputManager SetInputMode GOD_CLEAR_ENTITIES\ncall InputManager ChangeFloraRocksFilter false\ncall InputManager ChangeFishFilter false\n" + Click(30.5f, 8.5f) + Click(3.5f, 30.5f));
		Assert.Equal(new[] { far, rock }, game.floras);
		Assert.Equal(new[] { fish }, game.waterContents);

		// Control clears only the layer under the pointer.
		Flora a = game.CreateFlora(FloraID.Oak, L(30, 8), FloorIntVector2.NORTH), b = game.CreateFlora(FloraID.Oak, L(31, 8), FloorIntVector2.NORTH);
		// With LeftControl, only the oak under the pointer at (30,8) goes; the one at (31,8)
		// stays.
		Run("mouse 30.5 8.5\nframes 1\nkey LeftControl\ndown\nframes 1\nup\nframes 1\n");
		Assert.DoesNotContain(a, game.floras);
		Assert.Contains(b, game.floras);
	}

	[Fact]
	public void CrashedShipsArePlacedFlatRotatedAndShiftClickRemovesOnlyThem()
	{
		Game game = Editor("call InputManager SetInputMode GOD_PAINT_CRASH_COLONY_SHIPS\n");
		Flora tree = game.CreateFlora(FloraID.Oak, L(18, 25), FloorIntVector2.NORTH);
		// Places a ship at (22,25), rotates, then places one at (25,25), so only the second faces
		// east.
		string output = Run(Click(22.5f, 25.5f) + "rotate\nframes 1\n" + Click(25.5f, 25.5f));
		List<Flora> ships = game.floras.Where(f => f.typeId == FloraID.Crashed_Colony_Ship).ToList();
		Assert.Equal(2, ships.Count);
		Assert.Equal(FloorIntVector2.EAST, ships[1].occupierData.rotation);
		// The four footprint layers all sit at the height of the first corner of (22,25).
		int height = L(22, 25).upperHeightData[0];
		Assert.All(new[] { L(22, 25), L(23, 25), L(22, 24), L(23, 24) }, l => Assert.All(l.upperHeightData, h => Assert.Equal(height, h)));
		// The preview over a placed ship shows invalid.
		Assert.Contains("InvalidPlacement", Run("mouse 22.5 25.5\nframes 1\n"));

		// Shift-clicking the first ship removes it, but Shift-clicking the tree leaves it, so only
		// the tree and the second ship remain.
		Run(Click(22.5f, 25.5f, "key LeftShift\n") + Click(18.5f, 25.5f, "key LeftShift\n"));
		Assert.Equal(new[] { tree, ships[1] }, game.floras);
	}

	[Fact]
	public void SavedScenarioPlaysWithItsTerrainShipAndPlayersAtTheirMarkers()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		System.Environment.SetEnvironmentVariable("SCENARIO_DIR", dir);
		// Raises (16,6) with one block drag, paints a ship at (22,20) and saves the map as Saved
		// in the temporary directory.
		Game editor = Editor(Details + "call InputManager SetInputMode GOD_BLOCK_SCULPT\nmouse 16.5 6.5\nframes 1\ndown\nframes 1\nmouse 16.5 7.5\nframes 1\nup\nframes 1\n"
			+ "call InputManager SetInputMode GOD_PAINT_CRASH_COLONY_SHIPS\n" + Click(22.5f, 20.5f) + "call InputManager SetInputMode NONE\ncall Game SaveScenarioEditorMap Saved\n");
		int[] raised = (int[])L(16, 6).upperHeightData.Clone();
		Assert.True(editor.editorCurrentScenarioGame.isVerifiedPlayable);

		// Playing the saved file makes a new GAME-mode Game, with the raised heights and the
		// single ship carried over.
		Run("call Game PlayScenarioFileCo {\"path\":\"" + Path.Combine(dir, "Saved.scenario") + "\"} {}\n");
		Game game = Game.instance;
		Assert.NotSame(editor, game);
		Assert.Equal(Game.Mode.GAME, game.mode);
		Assert.Equal(raised, L(16, 6).upperHeightData);
		Assert.Equal(L(22, 20), Assert.Single(game.floras).occupierData.mainBaseLayer);
		// Each headquarters faces north with its entrance on its player's marker.
		Assert.Equal(new[] { new FloorIntVector2(14, 25), new FloorIntVector2(30, 25) }, game.playerManager.players.Select(p => p.headquarters.occupierData.mainBaseLayer.coord + FloorIntVector2.NORTH));
		// Player 0 is the local player and player 1 has an AI; no editor utilities remain.
		Assert.Same(game.playerManager.players[0], Player.me);
		Assert.NotNull(game.playerManager.players[1].ai2);
		Assert.Empty(game.utilities);
	}

	[Fact]
	public void AShipOnAStartMarkerMakesItInvalidAndSavingStillWorks()
	{
		System.Environment.SetEnvironmentVariable("SCENARIO_DIR", Directory.CreateTempSubdirectory().FullName);
		Game game = Editor(Details + "call InputManager SetInputMode GOD_PAINT_CRASH_COLONY_SHIPS\n" + Click(30.5f, 25.5f));
		Assert.Equal(L(30, 25), game.editorCurrentScenarioGame.scenarioData.players[1].GetStartMarker().occupierData.mainBaseLayer);
		// A ship on player 1's marker fails that marker, yet saving prints no failure.
		Assert.Equal(new[] { VE.Invalid_Starting_Player_Position }, Verify());
		Assert.DoesNotContain("failed", Run("call Game SaveScenarioEditorMap Ship\n"));
	}

	[Fact]
	public void ScenarioStartBuildsOnTheVerifiedFootprintFacingItsMarker()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		System.Environment.SetEnvironmentVariable("SCENARIO_DIR", dir);
		// Places player 0's marker again, now facing east ({"x":1,"y":0}).
		Game editor = Editor(Details + "call Game PlaceScenarioStartMarker -1 0 @14,25 {\"x\":1,\"y\":0}\n");
		// A rock at the back of the east-facing footprint fails the marker.
		Flora rock = editor.CreateFlora(FloraID.Rock_Small, L(11, 25), FloorIntVector2.NORTH);
		Assert.Equal(new[] { VE.Invalid_Starting_Player_Position }, Verify());
		editor.DestroyFlora(rock);
		// After the rock is removed, the map is saved and played. The headquarters faces east with
		// its main base at (13,25), since 13 + 1 = 14, and its footprint reaches back to (11,25).
		Run("call Game SaveScenarioEditorMap Saved\ncall Game PlayScenarioFileCo {\"path\":\"" + Path.Combine(dir, "Saved.scenario") + "\"} {}\n");
		Building hq = Game.instance.playerManager.players[0].headquarters;
		Assert.Equal(FloorIntVector2.EAST, hq.occupierData.rotation);
		Assert.Equal(new FloorIntVector2(14, 25), hq.occupierData.mainBaseLayer.coord + FloorIntVector2.EAST);
		Assert.Contains(L(11, 25), hq.occupierData.additionalBaseLayers);
	}

	[Fact]
	public void ScenarioPlaysThroughPlayScenarioCoAsTheMultiplayerPathDoes()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		System.Environment.SetEnvironmentVariable("SCENARIO_DIR", dir);
		Editor(Details + "call Game SaveScenarioEditorMap Saved\n");
		// Loads the saved file through ScenarioManager instead of going through
		// PlayScenarioFileCo.
		ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(new ScenarioFile(Path.Combine(dir, "Saved.scenario")));

		Game game = Game.instance = new Game();
		// Starts PlayScenarioCo on a new Game with HARD difficulty; the two frames let the
		// coroutine run before the checks.
		CoreManager.instance.StartCoroutine(game.PlayScenarioCo(scenarioGame, ScenarioDifficulty.HARD, false, 0, null, null));
		Run("frames 2\n");
		Assert.Equal(ScenarioDifficulty.HARD, game.scenarioData.difficulty);
		Assert.Equal(new[] { new FloorIntVector2(14, 25), new FloorIntVector2(30, 25) }, game.playerManager.players.Select(p => p.headquarters.occupierData.mainBaseLayer.coord + FloorIntVector2.NORTH));
	}
}
