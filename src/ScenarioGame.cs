using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A scenario (map) as stored in its file: the scenario data the game starts from, what the map
/// editor's verification found, and what its workshop item shows.
/// </summary>
public class ScenarioGame
{
	public enum Type
	{
		Random,
		Workshop,
	}

	/// <summary>Shared buffer the scenario's terrain is serialised into when a game is saved.</summary>
	public static byte[] scenarioTerrainDataBuffer;

	public int bundleVersion;
	public ScenarioData scenarioData = new ScenarioData();

	public string filename;
	public string title;
	public string description;
	public Texture2D thumbnail;

	public bool isVerifiedPlayable;
	/// <summary>The map editor's saved game (settings and terrain), played through SaveGameManager.tempGameBuffer.</summary>
	public byte[] gameData;
	[JsonIgnore]
	public List<ScenarioGameVerificationError> tempVerificationErrors = new List<ScenarioGameVerificationError>();

	public DateTime publishedTimestamp;
	public ulong workshopPublishedFileId;
	public List<string> workshopTags = new List<string>();
	public byte workshopVisibility;

	/// <summary>The metadata string stored with the scenario's workshop item.</summary>
	public string GenerateMetadata()
	{
		return JsonConvert.SerializeObject(new { bundleVersion, scenarioData.isDesignedForMultiplayer, scenarioData.isDLC1Enabled, scenarioData.requiredModIds });
	}
}
