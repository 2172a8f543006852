// Stand-in for the game's presentation layer (the camera rig): cameras look straight down (see UnityEngine.Camera); moves are logged and kept.
using UnityEngine;

public class CameraManager
{
	public static CameraManager instance = new CameraManager();

	public Camera cam = Camera.main;
	/// <summary>
	/// The map editor's brush projector; its orthographicSize is the brush size.
	/// </summary>
	public Camera mapEditorProjector = new Camera();

	/// <summary>
	/// The floor point the camera was last centred on.
	/// </summary>
	public Vector3 centrePosition;

	public void CentreOnFloorPosition(Vector3 position, float duration)
	{
		centrePosition = position;
		Debug.Log("[CAMERA] centre on " + position + " over " + duration + "s");
	}

	/// <summary>
	/// Back to the preset view over the map's centre.
	/// </summary>
	public void ResetPresetCam()
	{
		centrePosition = Vector3.zero;
		Debug.Log("[CAMERA] reset to preset view");
	}
}
