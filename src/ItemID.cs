/// <summary>
/// The item types; _NONE marks an item whose type no longer exists.
/// </summary>
public enum ItemID : byte
{
	_NONE,
	Wood,
	Stone,
}
