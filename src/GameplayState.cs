/// <summary>
/// Where a player stands in the game. Only a player in NORMAL_PLAY may record user commands.
/// </summary>
public enum GameplayState
{
	NORMAL_PLAY,
}
