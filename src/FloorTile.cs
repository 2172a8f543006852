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
	/// <summary>
	/// Which connected piece of dry land the tile is on; -1 for water.
	/// </summary>
	public int landMassId = -1;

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
		FloorTileLayer pier = new FloorTileLayer() { coord = coord, parentTile = this, type = FloorTileLayer.Type.PIER };
		for (int i = 0; i < 4; i++)
		{
			pier.upperHeightData[i] = pier.renderUpperHeightData[i] = pier.lowerHeightData[i] = partialCorners != null ? partialCorners[i] : height;
		}
		// The pier sits on top of the tile's stack.
		FloorTileLayer top = layers.Count > 0 ? layers[layers.Count - 1] : null;
		if (top != null)
		{
			top.layerAbove = pier;
			pier.layerBelow = top;
		}
		layers.Add(pier);
		return pier;
	}

	/// <summary>
	/// Removes layer from this tile; sourceLayer is the layer the removal was asked from.
	/// </summary>
	public void RemoveLayer(FloorTileLayer sourceLayer, FloorTileLayer layer)
	{
		layers.Remove(layer);
		if (layer.layerBelow != null)
		{
			layer.layerBelow.layerAbove = layer.layerAbove;
		}
		if (layer.layerAbove != null)
		{
			layer.layerAbove.layerBelow = layer.layerBelow;
		}
		if (landLayer == layer)
		{
			landLayer = null;
		}
	}

	#region fog of war
	/// <summary>
	/// Each player's fog state, by gameId.
	/// </summary>
	public FogOfWar[] fogOfWars = new FogOfWar[0];

	/// <summary>
	/// With fog of war off every tile is visible.
	/// </summary>
	public FogOfWar GetFogOfWar(Player player)
	{
		if (!Game.instance.environmentVariables.IsFogWar())
			return FogOfWar.VISIBLE;
		return player.gameId < fogOfWars.Length ? fogOfWars[player.gameId] : FogOfWar.NONE;
	}

	/// <summary>
	/// A tile never explored stays NONE when told INVISIBLE; only a seen tile becomes explored.
	/// </summary>
	public void UpdateFogOfWar(Player player, FogOfWar fogOfWar)
	{
		if (player.gameId >= fogOfWars.Length)
			System.Array.Resize(ref fogOfWars, player.gameId + 1);
		if (fogOfWar == FogOfWar.INVISIBLE && fogOfWars[player.gameId] == FogOfWar.NONE)
			return;
		fogOfWars[player.gameId] = fogOfWar;
	}

	/// <summary>
	/// The map editor sees every tile.
	/// </summary>
	public void UpdateScenarioFogOfWar()
	{
		UpdateFogOfWar(Player.mapEditor, FogOfWar.VISIBLE);
	}
	#endregion

	public void SetMapEditorOwner()
	{
		owner = Player.mapEditor;
	}

	public void OnPostDeserialise()
	{
		owner = Game.instance.playerManager.GetPlayer(ppOwnerGameId);
		foreach (FloorTileLayer layer in layers)
			layer.OnPostDeserialise();
	}

	#region Serialisation
	byte ppOwnerGameId;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(layers.Count, buffer, offset);
		foreach (FloorTileLayer layer in layers)
			offset = layer.Serialise(buffer, offset);
		offset = DataEncoder.Encode(layers.IndexOf(landLayer), buffer, offset);
		offset = DataEncoder.Encode(owner != null ? owner.gameId : (byte)255, buffer, offset);
		offset = DataEncoder.Encode(landMassId, buffer, offset);
		return DataEncoder.Encode(System.Array.ConvertAll(fogOfWars, _fog => (int)_fog), buffer, offset);
	}

	/// <summary>
	/// Reads the layers bottom up; links to players and entities wait for OnPostDeserialise.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out int layerCount, buffer, offset);
		for (int i = 0; i < layerCount; i++)
		{
			FloorTileLayer layer = new FloorTileLayer() { coord = coord, parentTile = this };
			offset = layer.Deserialise(buffer, offset);
			if (i > 0)
			{
				layer.layerBelow = layers[i - 1];
				layer.layerBelow.layerAbove = layer;
			}
			layers.Add(layer);
		}
		offset = DataEncoder.Decode(out int landLayerIndex, buffer, offset);
		landLayer = landLayerIndex >= 0 ? layers[landLayerIndex] : null;
		offset = DataEncoder.Decode(out ppOwnerGameId, buffer, offset);
		offset = DataEncoder.Decode(out landMassId, buffer, offset);
		offset = DataEncoder.Decode(out int[] fogs, buffer, offset);
		fogOfWars = System.Array.ConvertAll(fogs, _fog => (FogOfWar)_fog);
		return offset;
	}
	#endregion
}
