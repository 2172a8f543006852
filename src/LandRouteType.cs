global using LandRouteID = LandRouteType.LandRouteID;

/// <summary>
/// Kinds of land route a layer can carry. Moving and Path are paths (walked by units on their own
/// business); Road is a road worked by a carrier.
/// </summary>
public static class LandRouteType
{
	public enum LandRouteID
	{
		_None,
		Moving,
		Path,
		Road,
	}
}

public static class LandRouteIDExtensions
{
	public static bool IsRoad(this LandRouteID landRouteId)
	{
		return landRouteId == LandRouteID.Road;
	}

	public static bool IsPath(this LandRouteID landRouteId)
	{
		return landRouteId == LandRouteID.Moving || landRouteId == LandRouteID.Path;
	}
}
