/// <summary>
/// The researchable techs.
/// </summary>
public enum TechID : byte
{
	Forestry,
	Masonry,
	Shipbuilding,
}
