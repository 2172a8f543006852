/// <summary>
/// The height at which a biome's next terrain band starts; with addSeaHeight the height is an
/// offset above sea level.
/// </summary>
public class TerrainHeightBoundary : ISerialisable
{
	public TerrainId terrainId;
	public TerrainTileBorderType terrainTileBorderType;
	public int height;
	public bool addSeaHeight;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((int)terrainId, buffer, offset);
		offset = DataEncoder.Encode((int)terrainTileBorderType, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		offset = DataEncoder.Encode(addSeaHeight, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out int terrainIdValue, buffer, offset);
		offset = DataEncoder.Decode(out int borderTypeValue, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		offset = DataEncoder.Decode(out addSeaHeight, buffer, offset);
		terrainId = (TerrainId)terrainIdValue;
		terrainTileBorderType = (TerrainTileBorderType)borderTypeValue;
		return offset;
	}
}
