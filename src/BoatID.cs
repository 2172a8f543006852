/// <summary>
/// The boat types.
/// </summary>
public enum BoatID : byte
{
	Lugger,
}
