/// <summary>
/// The map editor's utility markers.
/// </summary>
public enum UtilityID : byte
{
	Scenario_Player_Start_Marker,
}
