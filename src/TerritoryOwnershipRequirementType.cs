/// <summary>
/// Which territory owner a placement accepts.
/// </summary>
public enum TerritoryOwnershipRequirementType
{
	Any,
	PlayerOwned,
	PlayerOwnerOnly,
	PlayerOwnerOrUnowned,
}
