using System.Collections.Generic;

/// <summary>
/// One grid cell of the floor: a stack of layers (land, water, ice, pier, bridge…), the territory
/// owner and each player's fog of war.
/// </summary>
public class FloorTile
{
	/// <summary>
	/// NONE: never explored; INVISIBLE: explored but not currently seen; VISIBLE: seen now.
	/// </summary>
	public enum FogOfWar
	{
		NONE,
		INVISIBLE,
		VISIBLE,
	}

	public FloorIntVector2 coord;
	public List<FloorTileLayer> layers = new List<FloorTileLayer>();
	public FloorTileLayer landLayer;
	public Player owner;

	public FloorTileLayer GetLandLayer()
	{
		return landLayer;
	}

	/// <summary>
	/// The highest water or marsh layer; a tile without one gives its land layer, so there is
	/// always a layer at the water line.
	/// </summary>
	public FloorTileLayer GetTopWaterLayer()
	{
		FloorTileLayer topWaterLayer = null;
		for (int i = 0, iLen = layers.Count; i < iLen; i++)
		{
			FloorTileLayer layer = layers[i];
			if (layer.type == FloorTileLayer.Type.WATER || layer.type == FloorTileLayer.Type.MARSH)
			{
				if (topWaterLayer == null || layer.topHeight > topWaterLayer.topHeight)
				{
					topWaterLayer = layer;
				}
			}
		}
		return topWaterLayer ?? landLayer;
	}

	public bool HasLayer(FloorTileLayer.Type type)
	{
		for (int i = 0, iLen = layers.Count; i < iLen; i++)
		{
			if (layers[i].type == type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The first layer of the given type, bottom up.
	/// </summary>
	public bool TryGetLayer(FloorTileLayer.Type type, out FloorTileLayer layer)
	{
		for (int i = 0, iLen = layers.Count; i < iLen; i++)
		{
			if (layers[i].type == type)
			{
				layer = layers[i];
				return true;
			}
		}
		layer = null;
		return false;
	}

	/// <summary>
	/// Adds a pier layer at the given height; partialCorners, when given, are the four corner
	/// heights instead.
	/// </summary>
	public FloorTileLayer AddPierLayer(int height, int[] partialCorners)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Removes layer from this tile; sourceLayer is the layer the removal was asked from.
	/// </summary>
	public void RemoveLayer(FloorTileLayer sourceLayer, FloorTileLayer layer)
	{
		throw new System.NotImplementedException("issue 7");
	}

	#region fog of war
	public FogOfWar GetFogOfWar(Player player)
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void UpdateFogOfWar(Player player, FogOfWar fogOfWar)
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void UpdateScenarioFogOfWar()
	{
		throw new System.NotImplementedException("issue 8");
	}
	#endregion

	public void SetMapEditorOwner()
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}
}
