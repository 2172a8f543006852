/// <summary>
/// Why a land route cannot start or run on a layer.
/// </summary>
public enum LandRoutePlacementError
{
	None,
}
