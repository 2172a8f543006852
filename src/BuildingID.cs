/// <summary>
/// The building types.
/// </summary>
public enum BuildingID : byte
{
	Headquarters,
	Colony_Ship,
	Harbour,
	Harbour_Large,
	Harbour_Beach_Landing,
	Floating_Watchtower,
	Shaft_Mine,
	Space_Port,
	Space_Port_Large,
	Woodcutter,
	Forester,
	Train_Station,
}

public static class BuildingIDExtensions
{
	public static BuildingInfo ToInfo(this BuildingID typeId)
	{
		return Game.instance.codex.GetInfo<BuildingInfo>(EntityInfo.Type.BUILDING, (byte)typeId);
	}

	/// <summary>
	/// Buildings that are placed to attack another player's territory; their first military target
	/// location must be on a coord the player may attack from.
	/// </summary>
	public static bool IsAttackingMilitaryBuilding(this BuildingID typeId)
	{
		switch(typeId)
		{
			case BuildingID.Harbour_Beach_Landing:
				return true;
			default:
				return false;
		}
	}
}
