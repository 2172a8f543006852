/// <summary>
/// A player slot of a scenario: where its headquarters starts, and whether a person may play it.
/// </summary>
public class ScenarioPlayer
{
	public FloorTileLayerRef hqStartingLayerRef;
	public bool isPlayer;

	/// <summary>
	/// The start marker utility the map editor placed for this player, or null.
	/// </summary>
	public Utility GetStartMarker()
	{
		FloorTileLayer layer = hqStartingLayerRef?.GetLayer();
		return layer != null && layer.occupier is Utility marker && marker.typeId == UtilityID.Scenario_Player_Start_Marker ? marker : null;
	}
}
