using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A mod: a folder of data files that the codex can join, either published to the workshop or
/// embedded in a map. Scenarios name the mods they need by a unique id that carries the mod's type
/// (GetScenarioDataUniqueId); the unique id is also the name of the folder an embedded mod is copied
/// into, so it holds only file-name characters. A local mod's folder is ModManager's mod folder + id;
/// it may hold MetaData.json (title, description), Thumbnail.png and PublishedFileId.txt.
/// </summary>
public class ModEntry
{
	public enum Type
	{
		MapEmbedded,
		Workshop,
	}

	/// <summary>The mod's own description of itself, shown on its workshop page.</summary>
	public class MetaData
	{
		public string title;
		public string description;
	}

	const char uniqueIdSeparator = '_';

	public string id;
	public Type type;
	public MetaData metaData = new MetaData();
	public Texture2D thumbnail;

	public ulong workshopPublishedFileId;
	public List<string> workshopTags = new List<string>();
	public byte workshopVisibility;

	/// <summary>Reads the mod from its folder (a script passes {"id": ...} as JSON).</summary>
	public ModEntry(string id, Type type = Type.MapEmbedded)
	{
		this.id = id;
		this.type = type;
		string directory = GetDirectory();
		if (!Directory.Exists(directory))
		{
			throw new DirectoryNotFoundException("The folder of mod " + id + " is missing: " + directory);
		}
		string metaDataPath = Path.Combine(directory, "MetaData.json");
		if (File.Exists(metaDataPath))
		{
			metaData = JsonConvert.DeserializeObject<MetaData>(File.ReadAllText(metaDataPath));
		}
		string thumbnailPath = Path.Combine(directory, "Thumbnail.png");
		if (File.Exists(thumbnailPath))
		{
			thumbnail = new Texture2D(2, 2);
			thumbnail.LoadImage(File.ReadAllBytes(thumbnailPath));
		}
		RefreshPublishedState();
	}

	/// <summary>The folder holding the mod's files: the workshop install folder for a workshop mod, else the local mod folder.</summary>
	public string GetDirectory()
	{
		if (type == Type.Workshop)
		{
			return ResourceSingleton<WorkshopManager>.Instance.GetWorkshopFolder(ulong.Parse(id));
		}
		return Path.Combine(ResourceSingleton<ModManager>.Instance.GetModsDirectory(), id);
	}

	/// <summary>The metadata string stored with the mod's workshop item.</summary>
	public string GenerateWorkshopMetadata()
	{
		return JsonConvert.SerializeObject(new { id, ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion });
	}

	/// <summary>Forgets the mod's workshop item after it has been deleted from the workshop.</summary>
	public void OnUnpublish()
	{
		workshopPublishedFileId = 0;
		File.Delete(Path.Combine(GetDirectory(), "PublishedFileId.txt"));
	}

	/// <summary>Re-reads whether the mod is published (its PublishedFileId.txt) after a publish.</summary>
	public void RefreshPublishedState()
	{
		string path = Path.Combine(GetDirectory(), "PublishedFileId.txt");
		workshopPublishedFileId = File.Exists(path) ? ulong.Parse(File.ReadAllText(path).Trim()) : 0;
	}

	/// <summary>The id a scenario stores for a required mod: the type, '_', then the mod id.</summary>
	public static string GetScenarioDataUniqueId(string id, Type type)
	{
		return type.ToString() + uniqueIdSeparator + id;
	}

	public static Type GetTypeFromScenarioDataUniqueId(string uniqueId)
	{
		int separatorIndex = uniqueId.IndexOf(uniqueIdSeparator);
		if (separatorIndex < 0 || !Enum.TryParse(uniqueId.Substring(0, separatorIndex), out Type type))
		{
			throw new FormatException("Not a scenario mod id: " + uniqueId);
		}
		return type;
	}

	public static string GetIdFromScenarioDataUniqueId(string uniqueId)
	{
		int separatorIndex = uniqueId.IndexOf(uniqueIdSeparator);
		if (separatorIndex < 0)
		{
			throw new FormatException("Not a scenario mod id: " + uniqueId);
		}
		return uniqueId.Substring(separatorIndex + 1);
	}
}
