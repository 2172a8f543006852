/// <summary>
/// Finds a layer again by its tile coord and layer type, so commands and saves need not hold the
/// layer object.
/// </summary>
public class FloorTileLayerRef : ISerialisable
{
	public FloorIntVector2 coord;
	public FloorTileLayer.Type type;

	public FloorTileLayerRef()
	{
	}

	public FloorTileLayerRef(FloorTileLayer layer)
	{
		coord = layer.coord;
		type = layer.type;
	}

	/// <summary>
	/// The current game's layer of this type on this coord, or null if the tile or layer is gone.
	/// </summary>
	public FloorTileLayer GetLayer()
	{
		FloorTile tile = Game.instance.floorData.GetFloorTile(coord);
		if (tile == null)
		{
			return null;
		}
		tile.TryGetLayer(type, out FloorTileLayer layer);
		return layer;
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(coord.x, buffer, offset);
		offset = DataEncoder.Encode(coord.y, buffer, offset);
		offset = DataEncoder.Encode((int)type, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out coord.x, buffer, offset);
		offset = DataEncoder.Decode(out coord.y, buffer, offset);
		offset = DataEncoder.Decode(out int typeValue, buffer, offset);
		type = (FloorTileLayer.Type)typeValue;
		return offset;
	}
}
