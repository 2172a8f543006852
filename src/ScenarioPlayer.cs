/// <summary>
/// A player slot of a scenario: where its headquarters starts, and whether a person may play it.
/// </summary>
public class ScenarioPlayer
{
	public FloorTileLayerRef hqStartingLayerRef;
	public bool isPlayer;

	/// <summary>
	/// The start marker utility the map editor placed for this player, or null. It is found among the
	/// utilities, as another occupier (a painted ship) may stand on its tile.
	/// </summary>
	public Utility GetStartMarker()
	{
		FloorTileLayer layer = hqStartingLayerRef?.GetLayer();
		return Game.instance.utilities.Find((_u) => _u.typeId == UtilityID.Scenario_Player_Start_Marker && _u.occupierData.mainBaseLayer == layer);
	}
}
