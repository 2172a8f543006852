/// <summary>
/// Scenario ids with a special meaning.
/// </summary>
public static class ScenarioID
{
	/// <summary>
	/// The id of a game on a generated (random) map.
	/// </summary>
	public const string _RANDOM = "_RANDOM";
}
