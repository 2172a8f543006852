/*
 * Holds a biome id with its terrain height bands and writes both to a byte buffer and reads them
 * back in the same order, each method returning the offset just past its data.
 */
using System.Collections.Generic;

/// <summary>
/// A biome's terrain bands, listed in rising height.
/// </summary>
public class BiomeDataInfo : ISerialisable
{
	public BiomeId biomeId;
	public List<TerrainHeightBoundary> terrainHeightBoundaries = new List<TerrainHeightBoundary>();

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((int)biomeId, buffer, offset);
		offset = DataEncoder.EncodeList(terrainHeightBoundaries, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out int biomeIdValue, buffer, offset);
		offset = DataEncoder.DecodeList(out terrainHeightBoundaries, buffer, offset);
		// The id travels as an int and is cast back to BiomeId here.
		biomeId = (BiomeId)biomeIdValue;
		return offset;
	}
}
