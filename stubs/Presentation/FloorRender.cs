// Stand-in for the game's presentation layer (the floor renderer): places things on the floor; highlight overlays are logged.
using UnityEngine;

public class FloorRender
{
	/// <summary>
	/// Height steps per world unit: the sculpt states turn one world unit of pointer movement into
	/// 19 steps.
	/// </summary>
	public const float heightStepsPerUnit = 19f;

	public HighlightOverlayRenderManager highlightOverlayRenderManager = new HighlightOverlayRenderManager();

	/// <summary>
	/// The world point at the centre of the layer's top: x and z are the tile centre, y its mean
	/// upper height in world units.
	/// </summary>
	public Vector3 GetGroundLocation(FloorTileLayer layer)
	{
		return new Vector3(layer.coord.x + 0.5f, layer.avgUpperHeight / heightStepsPerUnit, layer.coord.y + 0.5f);
	}

	/// <summary>
	/// Puts the transform at the height of the layer's top, keeping its x and z.
	/// </summary>
	public static void SetLayerHeight(Transform transform, FloorTileLayer layer)
	{
		transform.position = new Vector3(transform.position.x, layer.avgUpperHeight / heightStepsPerUnit, transform.position.z);
	}
}
