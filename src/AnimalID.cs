/// <summary>
/// The animals a building's structure can keep.
/// </summary>
public enum AnimalID : byte
{
	Sheep,
}
