// Stand-in for the game's presentation layer (a highlight overlay group): the tiles one input state highlights and how; a highlight is logged when it appears or changes.
using System.Collections.Generic;
using UnityEngine;

public class HighlightOverlayGroup
{
	/// <summary>
	/// The highlighted layers and the overlay each shows.
	/// </summary>
	public Dictionary<FloorTileLayer, TerrainOverlayTypeId> highlights = new Dictionary<FloorTileLayer, TerrainOverlayTypeId>();

	/// <summary>
	/// What was shown before the last Clear of a non-empty group; states clear and redraw every
	/// frame, so only highlights that differ from it are logged.
	/// </summary>
	Dictionary<FloorTileLayer, TerrainOverlayTypeId> shownBeforeClear = new Dictionary<FloorTileLayer, TerrainOverlayTypeId>();

	public HighlightOverlayGroup(int priority)
	{
	}

	public void Add(List<FloorTileLayer> layers, TerrainOverlayTypeId typeId)
	{
		foreach (FloorTileLayer layer in layers)
		{
			Add(layer, typeId);
		}
	}

	public void Add(FloorTileLayer layer, TerrainOverlayTypeId typeId, Color color = default(Color), int tintIndex = -1)
	{
		if (layer == null)
		{
			return;
		}
		if (!(shownBeforeClear.TryGetValue(layer, out TerrainOverlayTypeId shownTypeId) && shownTypeId == typeId) && !(highlights.TryGetValue(layer, out shownTypeId) && shownTypeId == typeId))
		{
			Debug.Log("[RENDER] highlight " + layer.coord + ": " + typeId);
		}
		highlights[layer] = typeId;
	}

	public void Clear()
	{
		if (highlights.Count == 0)
		{
			return;
		}
		Dictionary<FloorTileLayer, TerrainOverlayTypeId> previous = shownBeforeClear;
		shownBeforeClear = highlights;
		highlights = previous;
		highlights.Clear();
	}
}
