/*
 * Drives the sculpt, select-entity and test input states with scripted mouse, key, scroll and
 * frame lines, then checks heights, recorded commands, events and printed messages. NewGame starts
 * a seeded game and flattens a sculptable 3x3 block around layer. Drag then builds press, move and
 * release scripts relative to that tile. Every later HostRun.Run in a test passes false, so the
 * same Game carries through.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

public class InputTests
{
	/// <summary>
	/// The base height, in height steps, of the flattened block; the assertions compare against H
	/// plus or minus a few steps.
	/// </summary>
	const int H = 120;
	/// <summary>
	/// xUnit creates a new InputTests instance for each test, so layer starts null and the search
	/// in NewGame runs once per test.
	/// </summary>
	FloorTileLayer layer;

	static FloorTileLayer At(int x, int y) => Game.instance.floorData.GetLandLayer(new FloorIntVector2(x, y));

	/// <summary>
	/// Uses invariant culture so decimals in script lines always use a dot.
	/// </summary>
	static string F(float value) => value.ToString(CultureInfo.InvariantCulture);

	// A new random game, the sculpt mode set, and a flat 3x3 block of P0's empty land at H around layer.
	void NewGame(InputManager.InputMode mode, InputSculptState.SculptMode sculptMode = InputSculptState.SculptMode.WHOLE)
	{
		HostRun.Run("call CoreManager PlayRandomGameCo {\"seed\":1,\"width\":40,\"height\":40,\"players\":[{\"name\":\"A\"},{\"name\":\"B\",\"isAI\":true}]} \"\" false [] false\nframes 1\n");
		((InputSculptState)InputManager.instance.states[InputManager.InputMode.SCULPT]).ChangeMode(sculptMode);
		// Scans x and y from 1 to 38, so the 3x3 block around each candidate stays on the 40x40
		// map. The loops stop at the first centre whose nine tiles all pass CanSculpt. i % 3 and i
		// / 3 turn i = 0..8 into offsets: i = 0 is (-1,-1), i = 4 the centre, i = 8 is (+1,+1).
		for (int x = 1; x < 39 && layer == null; x++)
		{
			for (int y = 1; y < 39 && layer == null; y++)
			{
				if (Enumerable.Range(0, 9).All(i => At(x - 1 + i % 3, y - 1 + i / 3).CanSculpt()))
				{
					layer = At(x, y);
				}
			}
		}
		for (int i = 0; i < 9; i++)
		{
			At(layer.coord.x - 1 + i % 3, layer.coord.y - 1 + i / 3).ConfirmUpperHeights(new[] { H, H, H, H });
		}
		// The input mode is set only after the heights are fixed, through a script call on the
		// same game.
		HostRun.Run("call InputManager SetInputMode " + mode + "\n", false);
	}

	// Presses at (fx, fy) inside layer's tile, moves up by each rise in turn (one frame each), then runs the end lines.
	string Drag(float fx, float fy, string end, params float[] rises)
	{
		// fx and fy are fractions inside the tile; 0.5 is its centre and 0.25 is nearer its
		// south-west corner.
		float x = layer.coord.x + fx, y = layer.coord.y + fy;
		// The pointer rests for one frame before the press, so the press happens over the intended
		// tile.
		string script = "mouse " + F(x) + " " + F(y) + "\nframes 1\ndown\nframes 1\n";
		foreach (float rise in rises)
		{
			// Each rise is measured from the press point, not from the previous move, and each
			// move gets one frame.
			script += "mouse " + F(x) + " " + F(y + rise) + "\nframes 1\n";
		}
		return HostRun.Run(script + end, false);
	}

	/// <summary>
	/// Counts only sculpt commands that changed at least one layer; empty ones are ignored.
	/// </summary>
	static int SculptCommandCount() => Game.instance.processedUserCommands.Count(c => c is DoSculptUserCommand dsc && dsc.floorTileLayerHeightRefs.Count > 0);

	[Fact]
	public void WholeDragRaisesTileUpToTheNeighbourLimitAndRecordsOneCommand()
	{
		NewGame(InputManager.InputMode.SCULPT);
		// A two-unit upward drag leaves all four corners at H + 5 and records one command whose
		// focus is the dragged tile.
		Drag(0.5f, 0.5f, "up\nframes 1\n", 2f);

		Assert.Equal(new[] { H + 5, H + 5, H + 5, H + 5 }, layer.upperHeightData);
		Assert.Equal(1, SculptCommandCount());
		Assert.Equal(layer, Game.instance.processedUserCommands.OfType<DoSculptUserCommand>().Last().GetFocusLayer());
	}

	[Fact]
	public void DragInsideOneStepChangesNothingAndCancelRestoresStoredHeights()
	{
		NewGame(InputManager.InputMode.SCULPT);
		// A rise of 0.05 units is below one height step, so the shown heights stay at H.
		Drag(0.5f, 0.5f, "", 0.05f);
		Assert.Equal(new[] { H, H, H, H }, layer.renderUpperHeightData);

		// Moving one unit up raises only the shown heights. Cancel, then release, restores both
		// stored and shown heights without leaving sculpt mode.
		HostRun.Run("mouse " + F(layer.coord.x + 0.5f) + " " + F(layer.coord.y + 1.5f) + "\nframes 1\n", false);
		Assert.Equal(H + 5, layer.renderUpperHeightData[0]);
		HostRun.Run("cancel\nframes 1\nup\nframes 1\n", false);

		Assert.Equal(new[] { H, H, H, H }, layer.upperHeightData);
		Assert.Equal(new[] { H, H, H, H }, layer.renderUpperHeightData);
		Assert.IsType<InputSculptState>(InputManager.instance.currentState);
	}

	[Fact]
	public void ModeSwitchMidDragLeavesTheConfirmedHeights()
	{
		NewGame(InputManager.InputMode.SCULPT);
		// Switching to STRUCTURE mid-drag leaves the preview height in renderUpperHeightData.
		// Stored heights stay at H and no command is recorded.
		Drag(0.5f, 0.5f, "call InputManager SetInputMode STRUCTURE\nframes 1\nup\nframes 1\n", 2f);

		Assert.Equal(H + 5, layer.renderUpperHeightData[0]);
		Assert.Equal(new[] { H, H, H, H }, layer.upperHeightData);
		Assert.Equal(0, SculptCommandCount());
	}

	[Fact]
	public void ScrollWrapsBothWaysAndACornerDragMovesOneCorner()
	{
		NewGame(InputManager.InputMode.SCULPT);
		var modes = new List<InputSculptState.SculptMode>();
		System.Action<InputSculptState.SculptMode> onMode = modes.Add;
		InputSculptState.onModeChanged += onMode;
		// Starting from WHOLE, scrolling down gives SIDE_SNAP; three scrolls up then give WHOLE,
		// SIDE and CORNER. The handler is removed afterwards because the event is static and would
		// outlive this test.
		HostRun.Run("scroll -1\nframes 1\nscroll 1\nframes 1\nscroll 1\nframes 1\nscroll 1\nframes 1\n", false);
		InputSculptState.onModeChanged -= onMode;
		Assert.Equal(new[] { InputSculptState.SculptMode.SIDE_SNAP, InputSculptState.SculptMode.WHOLE, InputSculptState.SculptMode.SIDE, InputSculptState.SculptMode.CORNER }, modes);

		// Ctrl turns snapping off; the south-west corner goes down as far as its neighbours allow.
		Drag(0.25f, 0.25f, "key LeftControl\nmouse " + F(layer.coord.x + 0.25f) + " " + F(layer.coord.y - 0.75f) + "\nframes 1\nup\nframes 1\n", -0.5f);
		// The scrolls left the state in CORNER mode, so this drag moves only corner index 2 down
		// to H - 5.
		Assert.Equal(new[] { H, H, H - 5, H }, layer.upperHeightData);
	}

	[Fact]
	public void RefusedTilesShowCantSculptWithTheReason()
	{
		NewGame(InputManager.InputMode.SCULPT);
		FloorTileLayer hq = Player.me.headquarters.occupierData.mainBaseLayer;
		FloorTileLayer other = Game.instance.playerManager.players[1].headquarters.occupierData.mainBaseLayer;
		string output = HostRun.Run("mouse " + (hq.coord.x + 0.5f) + " " + (hq.coord.y + 0.5f) + "\nframes 1\ndown\nframes 1\nup\nframes 1\n"
			+ "mouse " + (other.coord.x + 0.5f) + " " + (other.coord.y + 0.5f) + "\nframes 1\ndown\nframes 1\nup\nframes 1\n", false);

		// The player's own headquarters and the other player's tile are each refused with their
		// own message, and no sculpt command is recorded.
		Assert.Contains("CAN'T SCULPT - " + Player.me.headquarters.GetName() + " is in the way", output);
		Assert.Contains("CAN'T SCULPT - Not your territory", output);
		Assert.Equal(0, SculptCommandCount());
	}

	[Fact]
	public void VertexDragMovesOnlyCornersAtTheSameHeight()
	{
		NewGame(InputManager.InputMode.SCULPT, InputSculptState.SculptMode.VERTEX);
		FloorTileLayer north = At(layer.coord.x, layer.coord.y + 1), east = At(layer.coord.x + 1, layer.coord.y), northEast = At(layer.coord.x + 1, layer.coord.y + 1);
		// Raises the north-east tile's corner 2 to H + 8, away from the shared vertex height H.
		northEast.ConfirmUpperHeights(new[] { H, H, H + 8, H });
		Drag(0.75f, 0.75f, "up\nframes 1\n", 0.3f);

		Assert.Equal(H + 5, layer.upperHeightData[1]);
		Assert.Equal(H + 5, north.upperHeightData[3]);
		Assert.Equal(H + 5, east.upperHeightData[0]);
		Assert.Equal(new[] { H, H, H + 8, H }, northEast.upperHeightData);
		// The corners that met at H (layer 1, north 3, east 0) all rise to H + 5. The north-east
		// tile's corner stays at H + 8 because it started at a different height.
		Assert.Equal(new[] { H, H + 5, H, H }, layer.upperHeightData);
	}

	[Fact]
	public void VertexDragRollsBackToTheLastChangeThatKeptTheNeighbours()
	{
		NewGame(InputManager.InputMode.SCULPT, InputSculptState.SculptMode.VERTEX);
		At(layer.coord.x + 1, layer.coord.y + 1).ConfirmUpperHeights(new[] { H, H, H + 3, H });
		// +2 keeps every neighbour; +3 would join the north and east tiles to the north-east one.
		Drag(0.75f, 0.75f, "up\nframes 1\n", 2.5f / FloorRender.heightStepsPerUnit, 3.5f / FloorRender.heightStepsPerUnit);

		// The rises are height steps divided by heightStepsPerUnit, so the pointer moves 2.5 and
		// then 3.5 steps. The result stays at H + 2.
		Assert.Equal(H + 2, layer.upperHeightData[1]);
		Assert.Equal(H + 2, At(layer.coord.x, layer.coord.y + 1).upperHeightData[3]);
	}

	[Fact]
	public void ResetModeRecordsAResetThatRestoresOriginalHeights()
	{
		NewGame(InputManager.InputMode.SCULPT, InputSculptState.SculptMode.RESET);
		// originalHeightData is copied before the drag, which has no moves: a press and release in
		// place.
		int[] original = (int[])layer.originalHeightData.Clone();
		Drag(0.5f, 0.5f, "up\nframes 1\n");

		// Reset mode records a DoSculptResetUserCommand for the tile and puts its original heights
		// back.
		Assert.Contains(Game.instance.processedUserCommands, c => c is DoSculptResetUserCommand r && r.GetFocusLayer() == layer);
		Assert.Equal(original, layer.upperHeightData);
	}

	[Fact]
	public void SculptWholeStateRaisesOneTileButNotDuringAReplay()
	{
		NewGame(InputManager.InputMode.SCULPT_WHOLE);
		Drag(0.5f, 0.5f, "up\nframes 1\n", 2f);
		Assert.Equal(new[] { H + 5, H + 5, H + 5, H + 5 }, layer.upperHeightData);

		// In REPLAY playback a downward drag leaves the heights unchanged; the mode is set back to
		// DEFAULT afterwards.
		Game.instance.playbackMode = Game.PlaybackMode.REPLAY;
		Drag(0.5f, 0.5f, "up\nframes 1\n", -2f);
		Game.instance.playbackMode = Game.PlaybackMode.DEFAULT;
		Assert.Equal(new[] { H + 5, H + 5, H + 5, H + 5 }, layer.upperHeightData);
	}

	[Fact]
	public void SelectEntityHoversAndSelectsOnlyEntitiesInTheSet()
	{
		NewGame(InputManager.InputMode.NONE);
		Building mine = Player.me.headquarters, theirs = Game.instance.playerManager.players[1].headquarters;
		var hovered = new List<Entity>();
		var selected = new List<Entity>();
		var events = new List<EntityEvent>();
		System.Action<Entity, bool> onHover = (e, isHover) => { if (isHover) hovered.Add(e); };
		System.Action<Entity> onSelected = selected.Add;
		// The hover and select events are static, so their handlers are removed after the run.
		InputSelectEntityState.onEntityHoverChanged += onHover;
		InputSelectEntityState.onEntitySelected += onSelected;
		mine.onEvent += (e, entityEvent) => events.Add(entityEvent);
		FloorIntVector2 a = theirs.occupierData.mainBaseLayer.coord, b = mine.occupierData.mainBaseLayer.coord;
		// Only the player's own headquarters is in the selectable set. Clicking the other
		// headquarters first must neither hover nor select it.
		string output = HostRun.Run("call InputManager SetInputMode SELECT_ENTITY\ncall InputManager SetEntities [\"#" + mine.uid + "\"]\n"
			+ "mouse " + (a.x + 0.5f) + " " + (a.y + 0.5f) + "\nframes 1\ndown\nframes 1\nup\nframes 1\n"
			+ "mouse " + (b.x + 0.5f) + " " + (b.y + 0.5f) + "\nframes 1\ndown\nframes 1\nup\nframes 1\n"
			+ "call InputManager SetInputMode NONE\n", false);
		InputSelectEntityState.onEntityHoverChanged -= onHover;
		InputSelectEntityState.onEntitySelected -= onSelected;

		Assert.Equal(new Entity[] { mine }, hovered);
		Assert.Equal(new Entity[] { mine }, selected);
		Assert.Contains("[AUDIO] play sound: SelectEntity", output);
		// Switching back to NONE sends a last Selectable event with the value DISABLED.
		Assert.Equal((int)Entity.SelectableState.DISABLED, events.Last(e => e.type == EntityEvent.Type.Selectable).value);
	}

	[Fact]
	public void TestStateReadsTheLayerAndGroundUnderThePointer()
	{
		NewGame(InputManager.InputMode.TEST);
		// Gives the tile a slope so the hit height depends on where the pointer lands in it.
		layer.ConfirmUpperHeights(new[] { 38, 38, 0, 0 });
		HostRun.Run("mouse " + F(layer.coord.x + 0.5f) + " " + F(layer.coord.y + 0.75f) + "\nframes 1\ndown\nframes 1\nup\nframes 1\n", false);

		InputBaseState state = InputManager.instance.currentState;
		// The hit is on the floor at this layer. The z of the hit matches the pointer's map y, and
		// its y is the surface height there.
		Assert.Same(layer, state.currentFloorTileLayer);
		Assert.Equal(InputManager.TerrainHitType.FLOOR, state.currentHitType);
		Assert.Equal(1.5f, state.currentTerrainInputPosition.y, 3);
		Assert.Equal(layer.coord.y + 0.75f, state.currentTerrainInputPosition.z, 3);
	}
}
