using System.Collections.Generic;

/// <summary>
/// The computer player of an AI-controlled Player. It reserves coords for what it plans to build,
/// and other placements must keep off them.
/// </summary>
public class AI2
{
	/// <summary>
	/// Whether a coord is reserved for a road or path this AI plans.
	/// </summary>
	public bool IsCoordReservationBlockingRoadPath(FloorIntVector2 coord)
	{
		return roadPathReservedCoordHash.Contains(coord);
	}

	/// <summary>
	/// Coords kept free for planned roads and paths, and coords kept for a planned building type.
	/// </summary>
	public HashSet<FloorIntVector2> roadPathReservedCoordHash = new HashSet<FloorIntVector2>();
	public Dictionary<FloorIntVector2, BuildingID> buildingReservedCoordDict = new Dictionary<FloorIntVector2, BuildingID>();

	/// <summary>
	/// Whether a coord is reserved so that a building of the given type may not use it.
	/// </summary>
	public bool IsCoordReservationBlocking(FloorIntVector2 coord, BuildingID buildingTypeId)
	{
		return roadPathReservedCoordHash.Contains(coord) || (buildingReservedCoordDict.TryGetValue(coord, out BuildingID reservedTypeId) && reservedTypeId != buildingTypeId);
	}
}
