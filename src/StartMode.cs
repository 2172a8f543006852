/// <summary>
/// How the current game was started: CREATE for a game built fresh from settings or a scenario
/// (new games and replays rebuild their world).
/// </summary>
public enum StartMode
{
	CREATE,
	LOAD,
}
