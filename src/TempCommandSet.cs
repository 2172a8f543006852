using System.Collections.Generic;

/// <summary>
/// The commands recorded for one tick, used to sort pending commands by tick.
/// </summary>
public class TempCommandSet
{
	public int tick;
	public List<UserCommand> commands;
}
