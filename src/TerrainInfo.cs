/*
 * Holds world-wide terrain tuning values, plus two tables: one maps terrain ids to categories, the
 * other gives each biome its terrain bands in order of height. Init overwrites both tables with
 * fixed defaults. Serialise and Deserialise move the numeric settings and both tables through a
 * byte buffer with DataEncoder. Each of them takes a start offset and returns the offset just past
 * what it handled, so calls can be chained. Deserialise reads the same fixed field order that
 * Serialise writes, but it skips any field that Game.instance.currentBundleVersion marks as
 * absent, and a skipped field keeps the value it already had.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

public class TerrainInfo : ISerialisable
{
	public int seaLevel = 90;

	/// <summary>
	/// JsonIgnore keeps this out of JSON only; Serialise still writes it and Deserialise still
	/// reads it, so the binary stream always carries it.
	/// </summary>
	[JsonIgnore]
	public int tempFishingDepth = 30;

	/// <summary>
	/// The first slope limits in Deserialise are gated by version: maxTrackSlope is read from 283
	/// on, maxRoamSlope from 588 and the four field limits from 589. Older data keeps the defaults
	/// set here.
	/// </summary>
	public int unitHeightLeewayNeeded = 10;
	public int maxAdjustFromCoreHeight = 20;
	public int maxNeighbourCornerAdjust = 5;
	public int maxPathSlope = 12;
	public int maxBuildingSlope = 30;
	public int maxTrackSlope = 16;
	public int maxRoamSlope = 20;
	public int maxSheepFieldSlope = 12;
	public int maxCowFieldSlope = 12;
	public int maxOrchardFieldSlope = 12;
	public int maxWheatFieldSlope = 12;

	/// <summary>
	/// gravityFactor is read back from version 288 on, and the snow growth factor from 493.
	/// </summary>
	public float gravityFactor = 0.16f;
	public float snowTreeGrowthTimeFactor = 2.0f;

	/// <summary>
	/// Read back only from version 1460, the highest threshold in Deserialise.
	/// </summary>
	public int defaultBoatHeight = 19; 

	/// <summary>
	/// Each private JsonIgnore field below is left out of JSON but still encoded. Of these, only
	/// snowPlantTimeFactor is version-gated on reading (493); the other three are always decoded.
	/// </summary>
	[JsonIgnore]
	float snowPlantTimeFactor = 2.0f;

	[JsonIgnore]
	float zzz_fishMaxStock = 1.0f;

	[JsonIgnore]
	float zzz_fishRegenRate = 0.1f;

	/// <summary>
	/// Serialise and Deserialise never touch this field, so it is not part of the binary layout.
	/// </summary>
	public int defaultFogOfWarDistance = 16;

	[JsonIgnore]
	int zzz_resourcePerSingleLayer = 10;


	/// <summary>
	/// Both lists start empty and are filled by Init. Deserialise replaces terrains only from
	/// version 1120 and biomes only from 1121.
	/// </summary>
	public List<TerrainDataInfo> terrains = new List<TerrainDataInfo>();
	public List<BiomeDataInfo>   biomes   = new List<BiomeDataInfo>();

	/// <summary>
	/// Assigns new lists instead of clearing the old ones, so a reference held to a previous list
	/// keeps its old contents. Calling Init again rebuilds the same defaults.
	/// </summary>
	public void Init()
	{
		#region TerrainDataInfo

		// Sixteen entries, each pairing one TerrainId with a TerrainCategory: four Fertile, four
		// Sand, three Rock, one Snow, two Mud and two Prairie.
		terrains = new List<TerrainDataInfo>()
		{
			new TerrainDataInfo() {
				terrainId       = TerrainId.Grass,
				terrainCategory = TerrainCategory.Fertile,
			},

			new TerrainDataInfo() {
				terrainId       = TerrainId.Meadow,
				terrainCategory = TerrainCategory.Fertile,
			},

			new TerrainDataInfo() {
				terrainId       = TerrainId.Forest,
				terrainCategory = TerrainCategory.Fertile,
			},

			new TerrainDataInfo() {
				terrainId = TerrainId.Grass2,
				terrainCategory = TerrainCategory.Fertile,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Sand,
				terrainCategory = TerrainCategory.Sand,
			},

			new TerrainDataInfo() {
				terrainId = TerrainId.Desert,
				terrainCategory = TerrainCategory.Sand,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Desert2,
				terrainCategory = TerrainCategory.Sand,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Desert3,
				terrainCategory = TerrainCategory.Sand,
			},

			new TerrainDataInfo() {
				terrainId = TerrainId.Rock,
				terrainCategory = TerrainCategory.Rock,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Rock2,
				terrainCategory = TerrainCategory.Rock,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Rock3,
				terrainCategory = TerrainCategory.Rock,
			},

			new TerrainDataInfo() {
				terrainId = TerrainId.Snow,
				terrainCategory = TerrainCategory.Snow,
			},

			new TerrainDataInfo() {
				terrainId = TerrainId.Mud1,
				terrainCategory = TerrainCategory.Mud,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Mud2,
				terrainCategory = TerrainCategory.Mud,
			},

			new TerrainDataInfo() {
				terrainId = TerrainId.Prairie1,
				terrainCategory = TerrainCategory.Prairie,
			},
			new TerrainDataInfo() {
				terrainId = TerrainId.Prairie2,
				terrainCategory = TerrainCategory.Prairie,
			},

		};
		#endregion

		#region BiomeDataInfo
		// Three biomes, each listing its boundaries in rising height order (Default 0, 4, 16, 23,
		// 70). In every biome the first boundary has height 0 and addSeaHeight false, and all
		// later ones have addSeaHeight true.
		biomes = new List<BiomeDataInfo>()
		{
			new BiomeDataInfo()
			{
				biomeId = BiomeId.Default,
				terrainHeightBoundaries = new List<TerrainHeightBoundary>()
				{

					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Sand,
						terrainTileBorderType = TerrainTileBorderType.LEVEL,
						height = 0,
						addSeaHeight = false
					},

					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Grass,
						terrainTileBorderType = TerrainTileBorderType.LEVEL,
						height = 4,
						addSeaHeight = true
					},

					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Meadow,
						terrainTileBorderType = TerrainTileBorderType.LEVEL,
						height = 16,
						addSeaHeight = true
					},

					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Rock,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 23,
						addSeaHeight = true
					},

					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Snow,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 70,
						addSeaHeight = true
					},
				}
			},

			new BiomeDataInfo()
			{
				biomeId = BiomeId.Snow,
				terrainHeightBoundaries = new List<TerrainHeightBoundary>()
				{
					new TerrainHeightBoundary()
					{
						// This biome uses TerrainId.Snow at two boundaries, heights 9 and 50, with
						// Rock at 23 between them.
						terrainId = TerrainId.Grass,
						terrainTileBorderType = TerrainTileBorderType.LEVEL,
						height = 0,
						addSeaHeight = false
					},
					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Snow,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 9,
						addSeaHeight = true
					},
					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Rock,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 23,
						addSeaHeight = true
					},
					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Snow,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 50,
						addSeaHeight = true
					},
				}
			},

			new BiomeDataInfo()
			{
				biomeId = BiomeId.Desert,
				terrainHeightBoundaries = new List<TerrainHeightBoundary>()
				{
					new TerrainHeightBoundary()
					{
						// Desert places Meadow at 13, between Desert2 at 4 and Desert3 at 23.
						terrainId = TerrainId.Sand,
						terrainTileBorderType = TerrainTileBorderType.LEVEL,
						height = 0,
						addSeaHeight = false
					},
					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Desert2,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 4,
						addSeaHeight = true
					},
					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Meadow,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 13,
						addSeaHeight = true
					},
					new TerrainHeightBoundary()
					{
						terrainId = TerrainId.Desert3,
						terrainTileBorderType = TerrainTileBorderType.BORDER,
						height = 23,
						addSeaHeight = true
					},
				}
			},
		};
		#endregion
	}

	/// <summary>
	/// Writes every setting with no version checks, so the output always has the full layout, both
	/// lists included. This order is the contract Deserialise follows. Reading the output back in
	/// full needs currentBundleVersion to be at least 1460; otherwise the gated reads are skipped
	/// and later values come from the wrong offsets.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(seaLevel,                 buffer, offset);
		offset = DataEncoder.Encode(tempFishingDepth,         buffer, offset);
		offset = DataEncoder.Encode(unitHeightLeewayNeeded,   buffer, offset);
		offset = DataEncoder.Encode(maxAdjustFromCoreHeight,  buffer, offset);
		offset = DataEncoder.Encode(maxNeighbourCornerAdjust, buffer, offset);

		offset = DataEncoder.Encode(maxPathSlope,             buffer, offset);
		offset = DataEncoder.Encode(maxBuildingSlope,         buffer, offset);
		offset = DataEncoder.Encode(maxTrackSlope,            buffer, offset);
		offset = DataEncoder.Encode(maxRoamSlope,             buffer, offset);
		offset = DataEncoder.Encode(maxSheepFieldSlope,       buffer, offset);
		offset = DataEncoder.Encode(maxCowFieldSlope,         buffer, offset);
		offset = DataEncoder.Encode(maxOrchardFieldSlope,     buffer, offset);
		offset = DataEncoder.Encode(maxWheatFieldSlope,       buffer, offset);
		
		offset = DataEncoder.Encode(gravityFactor,            buffer, offset);
		offset = DataEncoder.Encode(snowTreeGrowthTimeFactor, buffer, offset);
		offset = DataEncoder.Encode(snowPlantTimeFactor,      buffer, offset);

		offset = DataEncoder.Encode(defaultBoatHeight,        buffer, offset);

		offset = DataEncoder.Encode(zzz_fishMaxStock,         buffer, offset);
		offset = DataEncoder.Encode(zzz_fishRegenRate,        buffer, offset);

		offset = DataEncoder.Encode(zzz_resourcePerSingleLayer, buffer, offset);

		offset = DataEncoder.EncodeList(terrains, buffer, offset);
		offset = DataEncoder.EncodeList(biomes,   buffer, offset);

		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// These first four ints are read for every bundle version.
		offset = DataEncoder.Decode(out seaLevel,                 buffer, offset);
		offset = DataEncoder.Decode(out tempFishingDepth,         buffer, offset);
		offset = DataEncoder.Decode(out unitHeightLeewayNeeded,   buffer, offset);
		offset = DataEncoder.Decode(out maxAdjustFromCoreHeight,  buffer, offset);

		// maxNeighbourCornerAdjust is present from version 241. In older data the next bytes
		// belong to maxPathSlope, so this read must be skipped.
		if (Game.instance.currentBundleVersion >= 241)
		{
		offset = DataEncoder.Decode(out maxNeighbourCornerAdjust, buffer, offset);
		}

		offset = DataEncoder.Decode(out maxPathSlope,             buffer, offset);
		offset = DataEncoder.Decode(out maxBuildingSlope,         buffer, offset);

		if (Game.instance.currentBundleVersion >= 283)
		{
		offset = DataEncoder.Decode(out maxTrackSlope,            buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 588)
		{
		offset = DataEncoder.Decode(out maxRoamSlope,             buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 589)
		{
		offset = DataEncoder.Decode(out maxSheepFieldSlope,       buffer, offset);
		offset = DataEncoder.Decode(out maxCowFieldSlope,         buffer, offset);
		offset = DataEncoder.Decode(out maxOrchardFieldSlope,     buffer, offset);
		offset = DataEncoder.Decode(out maxWheatFieldSlope,       buffer, offset);
		}

		// The thresholds do not rise down the method because stream position, not version, fixes
		// where each field sits. For example, gravityFactor (288) follows the field slope limits
		// (589).
		if (Game.instance.currentBundleVersion >= 288)
		{
		offset = DataEncoder.Decode(out gravityFactor,            buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 493)
		{
		offset = DataEncoder.Decode(out snowTreeGrowthTimeFactor, buffer, offset);
		offset = DataEncoder.Decode(out snowPlantTimeFactor,      buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 1460)
		{
		offset = DataEncoder.Decode(out defaultBoatHeight,        buffer, offset);
		}

		// Read for every version, so every accepted bundle has these three values at this point.
		offset = DataEncoder.Decode(out zzz_fishMaxStock,         buffer, offset);
		offset = DataEncoder.Decode(out zzz_fishRegenRate,        buffer, offset);

		offset = DataEncoder.Decode(out zzz_resourcePerSingleLayer, buffer, offset);

		// Below version 1120, terrains keeps what it held before the call: the empty initial list,
		// or Init's table if Init ran first.
		if (Game.instance.currentBundleVersion >= 1120)
		{
		offset = DataEncoder.DecodeList(out terrains, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1121)
		{
		offset = DataEncoder.DecodeList(out biomes,   buffer, offset);
		}

		// Points just past the last byte read, ready for the next reader.
		return offset;
	}
}
