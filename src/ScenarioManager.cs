using System;

/// <summary>
/// Keeps the scenarios (maps) on this machine: the local save folder (named by a setting), the
/// workshop folder, and the ScenarioFiles found in them.
/// </summary>
public class ScenarioManager : ResourceSingleton<ScenarioManager>
{
	/// <summary>The folder under which every workshop upload is staged.</summary>
	public string GetWorkshopBaseDirectory()
	{
		throw new NotImplementedException("issue 11");
	}

	/// <summary>
	/// The staging folder for the workshop upload named name, created if missing; with
	/// clearDirectory it is emptied first (a scenario upload copies its files in afresh).
	/// </summary>
	public string GetWorkshopSaveDirectory(string name, bool clearDirectory = false)
	{
		throw new NotImplementedException("issue 11");
	}

	public ScenarioGame LoadScenarioGame(ScenarioFile scenarioFile)
	{
		throw new NotImplementedException("issue 11");
	}

	/// <summary>Re-reads the scenario files of one kind (e.g. after a workshop item was installed).</summary>
	public void RefreshScenarios(ScenarioGame.Type type)
	{
		throw new NotImplementedException("issue 11");
	}

	/// <summary>Writes the scenario to its file; with writeWorkshopCopy also to its workshop staging folder.</summary>
	public void WriteSave(ScenarioGame scenarioGame, bool writeWorkshopCopy = false)
	{
		throw new NotImplementedException("issue 11");
	}
}
