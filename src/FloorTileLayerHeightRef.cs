/// <summary>
/// The four corner heights a sculpt gives one layer, with a reference that finds the layer again
/// when the command is processed.
/// </summary>
public class FloorTileLayerHeightRef : ISerialisable
{
	public FloorTileLayerRef layerRef;
	public int[] cornerHeights;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(layerRef, buffer, offset);
		offset = DataEncoder.Encode(cornerHeights, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out layerRef, buffer, offset);
		offset = DataEncoder.Decode(out cornerHeights, buffer, offset);
		return offset;
	}
}
