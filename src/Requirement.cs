using System.Collections.Generic;

/// <summary>
/// A condition a placement must meet on a layer or for the player, e.g. a terrain type (targetId
/// holds a FloorTileLayer.Type) or a terrain category.
/// </summary>
public class Requirement
{
	public enum Type
	{
		Terrain_Type,
		IsTerrainCategory,
		Mountain_Mine_Occupier,
		Is_Boosted_Tile,
	}

	public Type type;
	public int targetId;
	public int amount;

	/// <summary>
	/// Checks player-wide requirements; on failure fills validityResult.
	/// </summary>
	public static bool CheckRequirements(Player player, List<Requirement> requirements, ref ValidityResult validityResult)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Checks the requirements against one layer; on failure fills validityResult.
	/// </summary>
	public static bool CheckRequirements(Player player, FloorTileLayer layer, List<Requirement> requirements, ref ValidityResult validityResult)
	{
		throw new System.NotImplementedException("issue 4");
	}
}
