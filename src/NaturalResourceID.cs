/// <summary>
/// The deposits a tile can hold.
/// </summary>
public enum NaturalResourceID : byte
{
	Stone,
	Iron_Ore,
}
