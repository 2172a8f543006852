/// <summary>
/// One terrain kind and the category it belongs to.
/// </summary>
public class TerrainDataInfo : ISerialisable
{
	public TerrainId terrainId;
	public TerrainCategory terrainCategory;

	public int Serialise(byte[] buffer, int offset)
	{
		// Both enums are stored as plain ints, so reordering TerrainId or TerrainCategory members
		// changes how stored data decodes.
		offset = DataEncoder.Encode((int)terrainId, buffer, offset);
		offset = DataEncoder.Encode((int)terrainCategory, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// These are decoded into ints and cast afterwards, in Serialise's order: id, then
		// category.
		offset = DataEncoder.Decode(out int terrainIdValue, buffer, offset);
		offset = DataEncoder.Decode(out int terrainCategoryValue, buffer, offset);
		terrainId = (TerrainId)terrainIdValue;
		terrainCategory = (TerrainCategory)terrainCategoryValue;
		return offset;
	}
}
