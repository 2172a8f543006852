using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the scenarios (maps) on this machine: the local save folder (SCENARIO_DIR, default under the
/// temp folder), the workshop folder, and the ScenarioFiles found in them. A scenario file is the
/// ScenarioGame as JSON, its thumbnail as PNG bytes.
/// </summary>
public class ScenarioManager : ResourceSingleton<ScenarioManager>
{
	public const string fileExtension = ".scenario";

	static readonly JsonSerializerSettings fileSettings = new JsonSerializerSettings
	{
		Converters = { new TexturePngConverter() },
		PreserveReferencesHandling = PreserveReferencesHandling.Objects,
		ObjectCreationHandling = ObjectCreationHandling.Replace,
		Formatting = Formatting.Indented,
	};

	public Dictionary<ScenarioGame.Type, List<ScenarioFile>> scenarioFiles = new Dictionary<ScenarioGame.Type, List<ScenarioFile>>();

	/// <summary>Writes a texture as base64 PNG bytes and reads it back.</summary>
	class TexturePngConverter : JsonConverter<Texture2D>
	{
		public override void WriteJson(JsonWriter writer, Texture2D value, JsonSerializer serializer)
		{
			writer.WriteValue(value.EncodeToPNG());
		}

		public override Texture2D ReadJson(JsonReader reader, Type objectType, Texture2D existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) { return null; }
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(Convert.FromBase64String((string)reader.Value));
			return texture;
		}
	}

	/// <summary>The folder local scenarios are saved in.</summary>
	public string GetSaveDirectory()
	{
		return Directory.CreateDirectory(Environment.GetEnvironmentVariable("SCENARIO_DIR") ?? Path.Combine(Path.GetTempPath(), "ProjectRome", "Scenarios")).FullName;
	}

	/// <summary>The folder under which every workshop upload is staged.</summary>
	public string GetWorkshopBaseDirectory()
	{
		return Directory.CreateDirectory(Path.Combine(GetSaveDirectory(), "WorkshopUploads")).FullName;
	}

	/// <summary>
	/// The staging folder for the workshop upload named name, created if missing; with
	/// clearDirectory it is emptied first (a scenario upload copies its files in afresh).
	/// </summary>
	public string GetWorkshopSaveDirectory(string name, bool clearDirectory = false)
	{
		string directory = Path.Combine(GetWorkshopBaseDirectory(), name);
		if (clearDirectory && Directory.Exists(directory))
		{
			Directory.Delete(directory, true);
		}
		return Directory.CreateDirectory(directory).FullName;
	}

	public ScenarioGame LoadScenarioGame(ScenarioFile scenarioFile)
	{
		ScenarioGame scenarioGame = FromJson(File.ReadAllText(scenarioFile.path));
		scenarioGame.filename = Path.GetFileNameWithoutExtension(scenarioFile.path);
		return scenarioGame;
	}

	/// <summary>A scenario as the text of its file (as a multiplayer host sends it), and back.</summary>
	public string ToJson(ScenarioGame scenarioGame)
	{
		return JsonConvert.SerializeObject(scenarioGame, fileSettings);
	}

	public ScenarioGame FromJson(string json)
	{
		return JsonConvert.DeserializeObject<ScenarioGame>(json, fileSettings);
	}

	/// <summary>The scenario with this workshop id among the local scenarios and the installed workshop items, or null.</summary>
	public ScenarioGame FindScenarioGame(ulong publishedFileId)
	{
		RefreshScenarios(ScenarioGame.Type.Workshop);
		List<ScenarioFile> files = new List<string>(Directory.GetFiles(GetSaveDirectory(), "*" + fileExtension)).ConvertAll((_path) => new ScenarioFile(_path));
		files.AddRange(scenarioFiles[ScenarioGame.Type.Workshop]);
		return files.ConvertAll(LoadScenarioGame).Find((_scenarioGame) => _scenarioGame.workshopPublishedFileId == publishedFileId);
	}

	/// <summary>Re-reads the scenario files of one kind (e.g. after a workshop item was installed); only workshop items have files.</summary>
	public void RefreshScenarios(ScenarioGame.Type type)
	{
		List<ScenarioFile> files = new List<ScenarioFile>();
		if (type == ScenarioGame.Type.Workshop)
		{
			foreach (WorkshopManager.InstalledFile installedFile in ResourceSingleton<WorkshopManager>.Instance.GetInstalledSubscribedItemDirectories())
			{
				foreach (string path in Directory.GetFiles(installedFile.directory, "*" + fileExtension))
				{
					files.Add(new ScenarioFile(path));
				}
			}
		}
		scenarioFiles[type] = files;
		Debug.Log("RefreshScenarios(" + type + "): " + files.PrintList());
	}

	/// <summary>Writes the scenario (in this build's bundle version) to its file; with writeWorkshopCopy also to its workshop staging folder.</summary>
	public void WriteSave(ScenarioGame scenarioGame, bool writeWorkshopCopy = false)
	{
		scenarioGame.bundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		string json = ToJson(scenarioGame);
		File.WriteAllText(Path.Combine(GetSaveDirectory(), scenarioGame.filename + fileExtension), json);
		if (writeWorkshopCopy)
		{
			File.WriteAllText(Path.Combine(GetWorkshopSaveDirectory(scenarioGame.filename), scenarioGame.filename + fileExtension), json);
		}
	}
}
