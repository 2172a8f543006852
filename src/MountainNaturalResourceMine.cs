/// <summary>
/// A mountain deposit (a flora of category MountainMine) that a shaft mine is built against.
/// </summary>
public class MountainNaturalResourceMine : Flora
{
	/// <summary>
	/// Marks the mine as unreachable (true) or reachable (false) after the map editor's scenario
	/// verification.
	/// </summary>
	public void SetInvalidity(bool isInvalid)
	{
		this.isInvalid = isInvalid;
		AddEvent(EntityEvent.Type.AppearanceUpdated, isInvalid ? 0 : 1);
	}

	public bool isInvalid;
}
