using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mod: a folder of data files that the codex can join, either published to the workshop or
/// embedded in a map. Scenarios name the mods they need by a unique id that carries the mod's type
/// (GetScenarioDataUniqueId); the unique id is also the name of the folder an embedded mod is copied
/// into, so it holds only file-name characters.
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

	/// <summary>The folder holding the mod's files.</summary>
	public string GetDirectory()
	{
		throw new NotImplementedException("issue 11");
	}

	/// <summary>The metadata string stored with the mod's workshop item.</summary>
	public string GenerateWorkshopMetadata()
	{
		throw new NotImplementedException("issue 11");
	}

	/// <summary>Forgets the mod's workshop item after it has been deleted from the workshop.</summary>
	public void OnUnpublish()
	{
		throw new NotImplementedException("issue 11");
	}

	/// <summary>Re-reads whether the mod is published (its PublishedFileId.txt) after a publish.</summary>
	public void RefreshPublishedState()
	{
		throw new NotImplementedException("issue 11");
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
