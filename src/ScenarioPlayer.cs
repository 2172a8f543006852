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
		throw new System.NotImplementedException("issue 8");
	}
}
