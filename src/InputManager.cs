using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the player's mouse and keyboard into calls on the active input state (sculpting,
/// placing structures, selecting...). Each frame it finds the floor layer under the pointer, hands
/// it to the state and forwards clicks, scrolls, rotation and cancel.
/// </summary>
public class InputManager : MonoBehaviour
{
	/// <summary>
	/// One mode per input state class.
	/// </summary>
	public enum InputMode
	{
		NONE,
		SCULPT,
		SCULPT_WHOLE,
		STRUCTURE,
		SELECT_ENTITY,
		TEST,
		GOD_BLOCK_SCULPT,
		GOD_CLEAR_ENTITIES,
		GOD_PAINT_CRASH_COLONY_SHIPS,
	}

	/// <summary>
	/// What the pointer may hit: only the floor, or the floor and the entities on it.
	/// </summary>
	public enum TerrainHitMode
	{
		FLOOR,
		BOTH,
	}

	/// <summary>
	/// What the pointer hit this frame.
	/// </summary>
	public enum TerrainHitType
	{
		NONE,
		FLOOR,
		ENTITY,
	}

	public static InputManager instance;

	/// <summary>
	/// The active input state; null when no state is active.
	/// </summary>
	public InputBaseState currentState;

	public Dictionary<InputMode, InputBaseState> states = new Dictionary<InputMode, InputBaseState>();

	void Awake()
	{
		instance = this;
		states[InputMode.SCULPT] = new InputSculptState(InputMode.SCULPT, false);
		states[InputMode.SCULPT_WHOLE] = new InputSculptWholeState(InputMode.SCULPT_WHOLE, false);
		states[InputMode.STRUCTURE] = new InputStructureState(InputMode.STRUCTURE, false);
		states[InputMode.SELECT_ENTITY] = new InputSelectEntityState(InputMode.SELECT_ENTITY, false);
		states[InputMode.TEST] = new InputTestState(InputMode.TEST, true);
		states[InputMode.GOD_BLOCK_SCULPT] = new InputGodBlockSculptState(InputMode.GOD_BLOCK_SCULPT, false);
		states[InputMode.GOD_CLEAR_ENTITIES] = new InputGodClearEntitiesState(InputMode.GOD_CLEAR_ENTITIES, false);
		states[InputMode.GOD_PAINT_CRASH_COLONY_SHIPS] = new InputGodPaintCrashColonyShipsState(InputMode.GOD_PAINT_CRASH_COLONY_SHIPS, false);
		// Stands in for the window that asked the player to pick an entity.
		InputSelectEntityState.onEntitySelected += entity => Debug.Log("[INPUT] selected " + entity.GetName() + " #" + entity.uid);
	}

	/// <summary>
	/// What the toolbar calls: leaves the active state and enters the mode's state (none for NONE).
	/// </summary>
	public void SetInputMode(InputMode inputMode)
	{
		if (currentState != null)
		{
			currentState.Exit();
		}
		currentState = inputMode == InputMode.NONE ? null : states[inputMode];
		if (currentState != null)
		{
			currentState.Enter();
		}
	}

	/// <summary>
	/// The game is ending: the active state is left and every state drops what it kept.
	/// </summary>
	public void UnInitGame()
	{
		SetInputMode(InputMode.NONE);
		foreach (InputBaseState state in states.Values)
		{
			state.UnInitGame();
		}
	}

	void Update()
	{
		if (currentState == null)
		{
			return;
		}

		UpdatePointer(currentState);
		currentState.Update();

		if (Input.GetMouseButtonDown(0))
		{
			currentState.OnLeftMouseDown();
		}
		if (Input.GetMouseButtonUp(0))
		{
			currentState.OnLeftMouseUp();
		}
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll > 0f)
		{
			currentState.OnScrollRight();
		}
		else if (scroll < 0f)
		{
			currentState.OnScrollLeft();
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			currentState.OnRotate();
		}
		if (Input.GetKeyDown(KeyCode.Escape) && currentState.Cancel())
		{
			SetInputMode(InputMode.NONE);
		}
	}

	/// <summary>
	/// The pointer (x, y) is over floor point (x, y): the top layer of tile (floor(x), floor(y)), at its
	/// ground height there in world units.
	/// </summary>
	void UpdatePointer(InputBaseState state)
	{
		Vector3 pointer = Input.mousePosition;
		FloorData floorData = Game.instance != null ? Game.instance.floorData : null;
		FloorTile tile = floorData != null ? floorData.GetFloorTile(new FloorIntVector2(Mathf.FloorToInt(pointer.x), Mathf.FloorToInt(pointer.y))) : null;
		FloorTileLayer layer = null;
		if (tile != null)
		{
			foreach (FloorTileLayer tileLayer in tile.layers)
			{
				if (layer == null || tileLayer.topHeight >= layer.topHeight)
				{
					layer = tileLayer;
				}
			}
		}

		state.currentPointerPosition = pointer;
		state.hasFloorTileLayerChanged = layer != state.currentFloorTileLayer;
		state.currentFloorTileLayer = layer;
		state.currentHitType = layer == null ? TerrainHitType.NONE
			: state.GetTerrainHitMode() == TerrainHitMode.BOTH && layer.occupier != null ? TerrainHitType.ENTITY : TerrainHitType.FLOOR;
		if (layer != null)
		{
			float fx = pointer.x - tile.coord.x, fy = pointer.y - tile.coord.y;
			int[] h = layer.renderUpperHeightData;
			float height = (h[2] + (h[3] - h[2]) * fx) * (1f - fy) + (h[0] + (h[1] - h[0]) * fx) * fy;
			state.currentTerrainInputPosition = new Vector3(pointer.x, height / FloorRender.heightStepsPerUnit, pointer.y);
		}
	}
}
