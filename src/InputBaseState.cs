using UnityEngine;

/// <summary>
/// Base of the input states. InputManager fills the pointer fields each frame and calls the hooks;
/// the hooks do nothing here, each state overrides the ones it needs.
/// </summary>
public class InputBaseState
{
	public InputManager.InputMode inputMode;
	public bool isDebug;

	/// <summary>
	/// The floor layer under the pointer; null when the pointer is off the floor.
	/// </summary>
	public FloorTileLayer currentFloorTileLayer;
	public InputManager.TerrainHitType currentHitType;
	/// <summary>
	/// The world position under the pointer (x, height, z = floor y).
	/// </summary>
	public Vector3 currentTerrainInputPosition;
	/// <summary>
	/// The pointer's screen position.
	/// </summary>
	public Vector3 currentPointerPosition;
	/// <summary>
	/// True on the frames where currentFloorTileLayer differs from the previous frame's.
	/// </summary>
	public bool hasFloorTileLayerChanged;

	public InputBaseState(InputManager.InputMode inputMode, bool isDebug)
	{
		this.inputMode = inputMode;
		this.isDebug = isDebug;
	}

	public virtual void Enter()
	{
	}

	public virtual void Exit()
	{
	}

	/// <summary>
	/// Clears what the state kept from the game that is ending.
	/// </summary>
	public virtual void UnInitGame()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnLeftMouseDown()
	{
	}

	public virtual void OnLeftMouseUp()
	{
	}

	public virtual void OnRotate()
	{
	}

	public virtual void OnScrollLeft()
	{
	}

	public virtual void OnScrollRight()
	{
	}

	/// <summary>
	/// Returns true when the cancel input may leave the state; a state returns false when it used
	/// the cancel itself (e.g. to abort a drag).
	/// </summary>
	public virtual bool Cancel()
	{
		return true;
	}

	public virtual InputManager.TerrainHitMode GetTerrainHitMode()
	{
		return InputManager.TerrainHitMode.FLOOR;
	}

	protected bool IsShiftPressed()
	{
		return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
	}

	protected bool IsControlPressed()
	{
		return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
	}

	protected bool IsAltPressed()
	{
		return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
	}

	/// <summary>
	/// The render of the entity under the pointer, if any.
	/// </summary>
	protected bool GetEntityRenderAtInputPosition(out EntityRender entityRender)
	{
		entityRender = null;
		Entity entity = currentFloorTileLayer != null ? currentFloorTileLayer.occupier : null;
		if (entity != null)
		{
			entity.CreateRender();
			entityRender = entity.GetRender();
		}
		return entityRender != null;
	}
}
