/// <summary>
/// Why a placement check failed; None when nothing has failed.
/// </summary>
public enum ValidityResultType
{
	None,
	Outside_Territory,
	Incorrect_Land_Type,
	Below_Water,
	Too_Steep,
	Tile_Occupied,
	Entrance_Occupied,
	Entrance_Below_Water,
	Entrance_Outside_Territory,
	Outside_Fog_Of_War,
	Amount_Limit_Reached,
	Banned,
	Proximity_Limits_Too_Close,
	Military_Distance,
	Off_Map,
	Building_Blocked_Above,
	Tile_Not_Enough_Height_Leeway,
	No_Path_Can_Be_Made,
	Cannot_Adjust_Tiles,
	No_Adjacent_Pier,
	No_Adjacent_Structure,
	Not_Enough_Adjacent_Structures,
	Track_Cannot_Cross_Multiple_Road_Path_Tiles,
	Create_Train_Invalid_Blocked,
}
