/// <summary>
/// The age (level) of a building; each age may carry its own component infos.
/// </summary>
public enum Age : byte
{
	LEVEL_1,
	LEVEL_2,
}
