using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs host script lines in this process and returns what they printed. Each run starts from a
/// fresh Game at normal speed, as a new game from the menu would.
/// </summary>
public static class HostRun
{
	public static string Run(string script, bool isNewGame = true)
	{
		Program.CreateScene();
		if (isNewGame)
		{
			Game.instance = new Game();
			CoreManager.instance.SetGameSpeed(1, false);
		}
		TextWriter previous = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Program.RunScript(new StringReader(script));
		}
		finally
		{
			Console.SetOut(previous);
		}
		return output.ToString();
	}
}
