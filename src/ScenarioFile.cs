/// <summary>
/// A scenario file that ScenarioManager found in one of its folders; ScenarioManager.LoadScenarioGame
/// reads the ScenarioGame it holds. What it records of the file comes with the scenario folders
/// (issue 11).
/// </summary>
public class ScenarioFile
{
}
