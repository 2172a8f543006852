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

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (currentState == null)
		{
			return;
		}

		throw new System.NotImplementedException("issue 7");
	}
}
