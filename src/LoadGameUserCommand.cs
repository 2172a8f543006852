/// <summary>
/// Marks the point where a saved game was loaded; kept out of the since-load histories.
/// </summary>
public class LoadGameUserCommand : UserCommand
{
	public LoadGameUserCommand()
	{
	}

	public override bool Process()
	{
		// Only marks where the game was loaded.
		return true;
	}
}
