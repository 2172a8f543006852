/// <summary>
/// The unit types: carriers walk roads between flags, workers serve buildings.
/// </summary>
public enum UnitID : byte
{
	CARRIER,
	WORKER,
}
