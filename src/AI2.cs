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
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Whether a coord is reserved so that a building of the given type may not use it.
	/// </summary>
	public bool IsCoordReservationBlocking(FloorIntVector2 coord, BuildingID buildingTypeId)
	{
		throw new System.NotImplementedException("issue 4");
	}
}
