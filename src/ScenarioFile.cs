/// <summary>
/// A scenario file that ScenarioManager found in one of its folders (or a script names by its path,
/// as JSON {"path": ...}); ScenarioManager.LoadScenarioGame reads the ScenarioGame it holds.
/// </summary>
public class ScenarioFile
{
	public string path;

	public ScenarioFile(string path)
	{
		this.path = path;
	}

	public override string ToString()
	{
		return path;
	}
}
