/// <summary>
/// Terrain kinds painted on the land layer.
/// </summary>
public enum TerrainId
{
	Grass,
	Meadow,
	Forest,
	Grass2,
	Sand,
	Desert,
	Desert2,
	Desert3,
	Rock,
	Rock2,
	Rock3,
	Snow,
	Mud1,
	Mud2,
	Prairie1,
	Prairie2,
}

/// <summary>
/// Groups of terrain kinds that behave alike.
/// </summary>
public enum TerrainCategory
{
	Fertile,
	Sand,
	Rock,
	Snow,
	Mud,
	Prairie,
}

public enum BiomeId
{
	Default,
	Snow,
	Desert,
}

/// <summary>
/// How a height band meets the band below it.
/// </summary>
public enum TerrainTileBorderType
{
	LEVEL,
	BORDER,
}
