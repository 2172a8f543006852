/// <summary>
/// A map editor marker placed on the floor, such as a scenario player's start position.
/// </summary>
public class Utility : Entity
{
	public UtilityID typeId
	{
		get { return (UtilityID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}
}
