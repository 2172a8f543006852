// Stand-in for the game's presentation layer (the camera rig): cameras look straight down (see UnityEngine.Camera); moves are logged.
using UnityEngine;

public class CameraManager
{
	public static CameraManager instance = new CameraManager();

	public Camera cam = Camera.main;
	/// <summary>
	/// The map editor's brush projector; its orthographicSize is the brush size.
	/// </summary>
	public Camera mapEditorProjector = new Camera();

	public void CentreOnFloorPosition(Vector3 position, float duration)
	{
		Debug.Log("[CAMERA] centre on " + position + " over " + duration + "s");
	}

	/// <summary>
	/// Back to the preset view over the map's centre.
	/// </summary>
	public void ResetPresetCam()
	{
		Debug.Log("[CAMERA] reset to preset view");
	}
}
