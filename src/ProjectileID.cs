/// <summary>
/// What a military building fires.
/// </summary>
public enum ProjectileID : byte
{
	Cannonball,
}
