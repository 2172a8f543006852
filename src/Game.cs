/*
 * Sets up and restores the state of a game. Each start coroutine fills the shared fields of this
 * partial class in its own order: random map, sandbox, scenario, replay, save load, multiplayer
 * and map editor. Each builds the codex from the active mod ids, and most decode settings and
 * terrain from SaveGameManager's temp game buffer through Deserialise. Each then generates or
 * rebuilds the floor and derives land masses, resource and water groups, players, techs and
 * initial territory from it. Deserialise stops early depending on mode, startMode and
 * playbackMode, so callers set those before calling it. The multiplayer starts wrap the other
 * coroutines, and on the host they wait each frame until the set-up count matches the human
 * players.
 */
using MiroRix.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
	/// <summary>
	/// Rebuilds the start of a recorded game so its commands can run again. The world is not loaded
	/// from the save: Deserialise reads only the header and the processed commands, and the floor
	/// is regenerated from the map settings or rebuilt from the scenario terrain. The commands are
	/// then queued by tick for playback.
	/// </summary>
	public IEnumerator ReplaySaveGameCo(SaveGame saveGame)
	{
		Debug.Log("ReplaySaveGameCo()");
		// Both modes must be set before Deserialise: CREATE together with REPLAY makes it read
		// past the header into the command list and stop right after it.
		startMode = StartMode.CREATE;
		playbackMode = PlaybackMode.REPLAY;
		scenarioData = saveGame.scenarioData;
		// The save's bundle version is set on CoreManager, SaveGameManager and this game before
		// anything is decoded.
		CoreManager.instance.currentDeserialiseBundleVersion = SaveGameManager.currentDeserialiseBundleVersion = currentBundleVersion = saveGame.bundleVersion;
		Debug.Log("---saveGame.bundleVersion:"+saveGame.bundleVersion);
		Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer);
		// The codex is built from the mods the save lists; "**Core_DLC_1" among them adds the DLC
		// buildings in GenerateLatestCodex.
		activeModIds = new List<string>();
		foreach (ModInstance mod in saveGame.activeModInstances)
        {
			activeModIds.Add(mod.id);
        }
		GenerateLatestCodex(true);

		Debug.Log("---sandboxGameSettings:" + sandboxGameSettings);

		// Without decoded sandbox settings, isMarketEnabled and isTerritoryEnabled keep the values
		// Deserialise read from the header, and the other sandbox flags keep whatever they held.
		if (sandboxGameSettings != null)
		{
			isMarketEnabled = (sandboxGameSettings.marketSetting == GameSettingMarket.ON);
			// Territory is on only for the DEFAULT setting; every other territory setting turns it
			// off.
			isTerritoryEnabled = sandboxGameSettings.territorySetting == GameSettingTerritory.DEFAULT;

			Debug.LogFormat("---sandboxGameSettings.territorySetting: {0}, isTerritoryEnabled: {1}", sandboxGameSettings.territorySetting, isTerritoryEnabled);

			isFreeConstruction = (sandboxGameSettings.freeConstructionSetting == GameSettingFreeConstruction.ON);
			isFreeLandRoutes = (sandboxGameSettings.freeLandRoutesSetting == GameSettingFreeLandRoutes.ON);
			isSpacePortsUnlimited = (sandboxGameSettings.unlimitedSpacePortsSetting == GameSettingUnlimitedSpacePorts.ON);
			isMonumentUnlimited = (sandboxGameSettings.unlimitedMonumentsSetting == GameSettingUnlimitedMonuments.ON);
			isElevatedRailUnrestricted = (sandboxGameSettings.unrestrictedElevatedRail == GameSettingUnrestrictedElevatedRail.ON);
			isFreeResourceCreation = (sandboxGameSettings.freeResourceCreation == GameSettingFreeResourceCreation.ON);
		}

		// Road length limits are reset to CoreManager's defaults in both the game fields and
		// codex.globalInfo, since the replay path of Deserialise does not read the saved ones.
		minFixedRoadLength = codex.globalInfo.minFixedRoadLength = CoreManager.instance.defaultMinFixedPathLength;
		maxFixedRoadLength = codex.globalInfo.maxFixedRoadLength = CoreManager.instance.defaultMaxFixedPathLength;


		Debug.Log("---currentBundleVersion:" + currentBundleVersion + ", creationBundleVersion:" + creationBundleVersion);

		// Victory and market data are made afresh rather than decoded, because the replay path of
		// Deserialise returns before reaching them.
		victoryData = new VictoryData();
		marketData = new MarketData();
		marketData.OnCreation();
		if (mapGenerationSettings != null && mapGenerationSettings.marketOverrideInfo != null)
		{
			marketData.ProcessOverrides(mapGenerationSettings.marketOverrideInfo);
		}
		Debug.Log("---scenarioBundleVersion:" + scenarioBundleVersion);
		// Outside sandbox, the map settings' territory flag overrides the decoded one; the tick
		// limit comes from the map settings whenever they exist.
		if (mapGenerationSettings != null)
		{
			if (!isSandbox)
				isTerritoryEnabled = !mapGenerationSettings.isTerritoryDisabled;
			gameTickLimit = mapGenerationSettings.tickLimit;
		}

		// A zero tick limit becomes int.MaxValue, so 0 means unlimited.
		if (gameTickLimit == 0)
			gameTickLimit = int.MaxValue;

		Debug.Log("---gameTickLimit:" + gameTickLimit);

		// A random map is regenerated from mapGenerationSettings; GenerateTerrain draws every
		// random value from System.Random seeded by those settings, so the same settings give the
		// same floor.
		if (scenarioData.scenarioId == ScenarioID._RANDOM)
		{
			Debug.LogFormat("---mapGenerationSettings: {0}", mapGenerationSettings != null ? mapGenerationSettings.ToString() : "[null]");
			victoryData.OnCreation(ScenarioDifficulty.NORMAL, mapGenerationSettings.victoryConditions, null, mapGenerationSettings.victoryMeasurements, null);
			GenerateTerrain(mapGenerationSettings);
			floorData.OnPostGeneration();
		}
		else
		{
			victoryData.OnCreation(scenarioData.difficulty, scenarioData.GetVictoryConditions(scenarioData.difficulty), scenarioData.victoryConditionGroups, scenarioData.GetVictoryMeasurements(), scenarioData.GetVictoryMedalBoundaries(scenarioData.difficulty));
			// Scenario terrain is built under the scenario's bundle version, and the save's
			// version is put back straight after, before OnPostDeserialise links the rest.
			currentBundleVersion = scenarioBundleVersion;
			CreateTerrainFromScenarioData();
			currentBundleVersion = saveGame.bundleVersion;
			OnPostDeserialise();
		}

		if (ResourceSingleton<ProjectRomeSettings>.Instance.buildType != ProjectRomeSettings.BuildType.RELEASE)
			Debug.LogFormat("#REPLAY# ----processedUserCommands: {0}", processedUserCommands.PrintList());

		// Fog of war from the sandbox settings replaces the decoded flag before it is pushed to
		// environmentVariables.
		if (sandboxGameSettings != null)
		{
			isFogOfWar = sandboxGameSettings.fogOfWarSetting == GameSettingFogOfWar.ON;
		}
		Debug.LogFormat("REPLAY isFogOfWar: {0}, isTerritoryEnabled: {1}", isFogOfWar, isTerritoryEnabled);
		environmentVariables.SetFogOfWar(isFogOfWar);
		// Land masses and resource and water groups are derived from the floor and entity lists
		// just rebuilt, so these calls must follow terrain creation.
		OnProcessTerrainLandMassIDs();
		OnProcessNaturalResourceGroups();
		OnProcessWaterContentGroups();
		// Random maps get random players plus the map overrides: Researched tech presets go to
		// every player, Disabled buildings leave every player's availability set, and a monument
		// boost above 1 replaces each player's proximity multiplier (1 or less leaves it).
		if (scenarioData.scenarioId == ScenarioID._RANDOM)
		{
			playerManager.CreateRandomPlayers(mapGenerationSettings.players, mapGenerationSettings.playerOverrideInfo, playerOverridesInfo);
			if (mapGenerationSettings.techOverrideInfo != null)
			{
				foreach (TechOverrideTechInfo techInfo in mapGenerationSettings.techOverrideInfo.overrideTechs)
				{
					if (techInfo.presetType == TechOverrideTechInfo.TechPresetType.Researched)
					{
						foreach (Player player in playerManager.players)
						{
							player.AddResearchedTech(techInfo.techTypeId, null);
						}
					}
				}
			}
			if (mapGenerationSettings.buildingOverrideInfo != null)
			{
				foreach (BuildingOverrideBuildingInfo buildingInfo in mapGenerationSettings.buildingOverrideInfo.overrideBuildings)
				{
					if (buildingInfo.presetState == BuildingOverrideBuildingInfo.BuildingPresetState.Disabled)
					{
						foreach (Player player in playerManager.players)
						{
							player.buildingAvailabilityHash.Remove(buildingInfo.buildingTypeId);
						}
					}
				}
			}
			if (mapGenerationSettings.monumentBoostMultiplier > 1.0f)
			{
				foreach (Player player in playerManager.players)
				{
					player.proximityBoostMultipler = mapGenerationSettings.monumentBoostMultiplier;
				}
			}
		}
		else
			playerManager.CreateScenarioPlayers(scenarioData, wasInitiatedAsAI, sandboxGameSettings, null);

		// Pre-researched techs from the codex are granted to every player once the players exist.
		List<TechInfo> preResearchedTechs = new List<TechInfo>();
		codex.GetPreResearchedTechs(ref preResearchedTechs);
		foreach (TechInfo techInfo in preResearchedTechs)
		{
			foreach (Player player in playerManager.players)
			{
				player.AddResearchedTech(techInfo.typeId, null);
			}
		}

		// With the research-all setting every player receives every available tech during replay,
		// as PlaySandbox grants them. Techs with a repeat amount are added once per repeat, so a
		// repeat amount of 3 adds the tech three times; 0 adds it once.
		if (sandboxGameSettings != null && sandboxGameSettings.techResearchSetting == GameSettingTechResearch.ALL)
		{
			List<TechInfo> availableTechs = new List<TechInfo>();
			codex.GetAvailableTechs(ref availableTechs);
			foreach (TechInfo techInfo in availableTechs)
			{
				foreach (Player player in playerManager.players)
				{
					if (techInfo.repeatAmount > 0)
					{
						for (int i = 0; i < techInfo.repeatAmount; i++)
						{
							player.AddResearchedTech(techInfo.typeId, null);
						}
					}
					else
					{
						player.AddResearchedTech(techInfo.typeId, null);
					}
				}
			}
		}
		
		// With the market off, both space port sizes are removed from every player's buildable
		// set.
		if (!this.isMarketEnabled)
        {
			foreach (Player player in this.playerManager.players)
			{
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port);
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port_Large);
			}
        }

		// Recorded commands are bucketed by their timestamp tick, keeping recorded order within a
		// tick: commands at ticks 100, 100 and 250 give key 100 holding two commands and key 250
		// holding one. Each is marked isReplay before it is queued.
		for (int i = 0, count = processedUserCommands.Count; i < count; ++i)
		{
			UserCommand userCommand = processedUserCommands[i];
			userCommand.isReplay = true;
			List<UserCommand> userCommands;
			if (allUserCommandsTimestampDict.TryGetValue(userCommand.timestamp, out userCommands))
				userCommands.Add(userCommand);
			else
				allUserCommandsTimestampDict.Add(userCommand.timestamp, new List<UserCommand>() { userCommand });
		}
		// Cleared once every command is queued, so processedUserCommands starts the replay empty.
		processedUserCommands.Clear();
		// Player.me must already have a headquarters here; it is set ACTIVE and its floor
		// occupancy refreshed.
		Player.me.headquarters.SetState(Building.State.ACTIVE);
		Player.me.headquarters.occupierData.RefreshFloor();
		// Environment variables are applied and initial territory claimed last, once players and
		// headquarters exist.
		environmentVariables.Apply();
		OnProcessInitialTerritorySettings();
		yield break;
	}

	/// <summary>
	/// Starts a sandbox game either on a generated map (when the settings hold
	/// mapGenerationSettings) or on a scenario's map decoded from the temp game buffer. The sandbox
	/// settings switch the sandbox rules on or off.
	/// </summary>
	public IEnumerator PlaySandbox(ScenarioGame scenarioGame, SandboxGameSettings sandboxGameSettings, ulong publishedFileId, List<string> injActiveModIds, bool isScenarioTest)
	{
		Debug.Log("PlaySandboxCo() - scenarioId:" + scenarioGame?.scenarioData?.scenarioId + ", sandboxGameSettings:" + sandboxGameSettings + ", mapGen:" + sandboxGameSettings?.mapGenerationSettings);
		Debug.LogFormat("PlaySandboxCo() - [0] scenarioGame?.scenarioData?.requiredModIds: {0}", scenarioGame?.scenarioData?.requiredModIds.PrintList());
		Debug.LogFormat("PlaySandboxCo() - injActiveModIds: {0}", injActiveModIds.PrintList());
		Debug.LogFormat("PlaySandboxCo() - publishedFileId: {0}", publishedFileId);
		isSandbox = true;
		this.isScenarioTest = isScenarioTest;
		if (isScenarioTest)
			this.currentGameplayScenarioGame = scenarioGame;
		startMode = StartMode.CREATE;
		if (scenarioGame != null)
		{
			scenarioData = scenarioGame.scenarioData;
			// The AI setting picks the scenario difficulty; any other AI setting leaves the
			// scenario's own difficulty.
			if (sandboxGameSettings.aiSetting == GameSettingAI.CASUAL)
				scenarioData.difficulty = ScenarioDifficulty.CASUAL;
			else if (sandboxGameSettings.aiSetting == GameSettingAI.NORMAL)
				scenarioData.difficulty = ScenarioDifficulty.NORMAL;
			else if (sandboxGameSettings.aiSetting == GameSettingAI.HARD)
				scenarioData.difficulty = ScenarioDifficulty.HARD;

			SaveGameManager.currentDeserialiseBundleVersion =
			currentBundleVersion = scenarioGame.bundleVersion;
			Debug.Log("PlaySandboxCo----scenarioGame.bundleVersion:" + scenarioGame.bundleVersion);
		}
		this.publishedFileId = publishedFileId;
		// These flags are set from the sandbox settings here; the market and territory ones are
		// set again after Deserialise, which reads the same fields from the buffer.
		isMarketEnabled = (sandboxGameSettings.marketSetting == GameSettingMarket.ON);
		isTerritoryEnabled = sandboxGameSettings.territorySetting == GameSettingTerritory.DEFAULT;
		isFreeConstruction = (sandboxGameSettings.freeConstructionSetting == GameSettingFreeConstruction.ON);
		isFreeLandRoutes = (sandboxGameSettings.freeLandRoutesSetting == GameSettingFreeLandRoutes.ON);
		isSpacePortsUnlimited = (sandboxGameSettings.unlimitedSpacePortsSetting == GameSettingUnlimitedSpacePorts.ON);
		isMonumentUnlimited = (sandboxGameSettings.unlimitedMonumentsSetting == GameSettingUnlimitedMonuments.ON);
		isElevatedRailUnrestricted = (sandboxGameSettings.unrestrictedElevatedRail == GameSettingUnrestrictedElevatedRail.ON);
		isFreeResourceCreation = (sandboxGameSettings.freeResourceCreation == GameSettingFreeResourceCreation.ON);

		// Mod order is the DLC id first, then the scenario's required mods, then the injected
		// ones; AddRange does not drop duplicates.
		activeModIds = new List<string>();
		if (((this.scenarioData != null && this.scenarioData.isDLC1Enabled) || sandboxGameSettings.dlc1EnabledSetting == GameSettingDLC1Enabled.ON) && !activeModIds.Contains("**Core_DLC_1"))
		{
			activeModIds.Insert(0, "**Core_DLC_1");
		}
		if (scenarioGame?.scenarioData?.requiredModIds != null)
        {
			activeModIds.AddRange(scenarioGame.scenarioData.requiredModIds);
		}
		if (injActiveModIds != null)
        {
			activeModIds.AddRange(injActiveModIds);
		}
		Debug.LogFormat("--- activeModIds: {0}", activeModIds.PrintList());

		// creationCodex is set to the new codex here; on the scenario path, Deserialise then reads
		// the stored codex over it.
		GenerateLatestCodex(true);
		creationCodex = codex;

		// A generated map gets a placeholder scenario with id _RANDOM. A scenario map decodes the
		// game data header instead, which stops after the terrain buffer because startMode is
		// CREATE; this path needs scenarioGame for its bundle version.
		if (sandboxGameSettings.mapGenerationSettings != null)
		{
			scenarioData = new ScenarioData() { scenarioId = ScenarioID._RANDOM };
		}
		else
		{
			Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer);
			scenarioBundleVersion = scenarioGame.bundleVersion;
		}

		// Set after Deserialise so the caller's settings, not the decoded ones, win.
		this.sandboxGameSettings = sandboxGameSettings;
		mapGenerationSettings = sandboxGameSettings.mapGenerationSettings;

		isMarketEnabled = (sandboxGameSettings.marketSetting == GameSettingMarket.ON);
		isTerritoryEnabled = sandboxGameSettings.territorySetting == GameSettingTerritory.DEFAULT;
		// creationBundleVersion becomes the running build's, while currentBundleVersion still
		// holds the scenario's during terrain building and switches just after it.
		creationBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		if (sandboxGameSettings.mapGenerationSettings != null)
		{
			GenerateTerrain(sandboxGameSettings.mapGenerationSettings);
		}
		else
		{
			CreateTerrainFromScenarioData();
		}

		currentBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		victoryData = new VictoryData();
		// Victory conditions and medal boundaries use NORMAL whatever the chosen difficulty; only
		// the difficulty itself follows the AI setting.
		victoryData.OnCreation(scenarioData.difficulty, scenarioData.GetVictoryConditions(ScenarioDifficulty.NORMAL), multiplayerGameSettings?.GetVictoryConditionGroups(), scenarioData.GetVictoryMeasurements(), scenarioData.GetVictoryMedalBoundaries(ScenarioDifficulty.NORMAL));

		marketData = new MarketData();
		marketData.OnCreation();
		if (scenarioData.marketOverrideInfo != null)
		{
			marketData.ProcessOverrides(scenarioData.marketOverrideInfo);
		}

		// 50400 ticks per month of the time limit: 12 months give 604800 ticks, and 0 months give
		// no limit.
		gameTickLimit = 50400 * scenarioData.timeLimitInMonths;
		if (gameTickLimit == 0)
			gameTickLimit = int.MaxValue;

		environmentVariables.SetFogOfWar(sandboxGameSettings.fogOfWarSetting == GameSettingFogOfWar.ON);
		// OnPostDeserialise runs only on the scenario path, where Deserialise decoded something to
		// link.
		if (sandboxGameSettings.mapGenerationSettings == null)
			OnPostDeserialise();

		isSandbox = true;
		codex.terrainInfo.defaultFogOfWarDistance = CoreManager.instance.defaultFogOfWar;
		minFixedRoadLength = codex.globalInfo.minFixedRoadLength = CoreManager.instance.defaultMinFixedPathLength;
		maxFixedRoadLength = codex.globalInfo.maxFixedRoadLength = CoreManager.instance.defaultMaxFixedPathLength;


		// AI-initiated only with dev tools on, the G key held and normal playback; it is set after
		// Deserialise, so it replaces the decoded value.
		wasInitiatedAsAI = ResourceSingleton<DevTools>.Instance.isOn && Input.GetKey(KeyCode.G) && playbackMode == PlaybackMode.DEFAULT;
		OnProcessTerrainLandMassIDs();
		OnProcessNaturalResourceGroups();
		OnProcessWaterContentGroups();
		// Generated maps get random players without map overrides but with playerOverridesInfo,
		// then post-generation floor work; scenario maps get the scenario's players with the
		// sandbox settings.
		if (sandboxGameSettings.mapGenerationSettings != null)
		{
			playerManager.CreateRandomPlayers(sandboxGameSettings.mapGenerationSettings.players, null, playerOverridesInfo);
			floorData.OnPostGeneration();
		}
		else
			playerManager.CreateScenarioPlayers(scenarioData, wasInitiatedAsAI, sandboxGameSettings, playerOverridesInfo);

		
		if (!this.isMarketEnabled)
		{
			foreach (Player player in this.playerManager.players)
			{
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port);
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port_Large);
			}
		}

		// Here the available techs are granted before the pre-researched ones, so a tech in both
		// lists is passed to AddResearchedTech again by the loop below.
		if (sandboxGameSettings.techResearchSetting == GameSettingTechResearch.ALL)
		{
			List<TechInfo> availableTechs = new List<TechInfo>();
			codex.GetAvailableTechs(ref availableTechs);
			foreach (TechInfo techInfo in availableTechs)
			{
				foreach (Player player in playerManager.players)
				{
					if (techInfo.repeatAmount > 0)
					{
						for (int i = 0; i < techInfo.repeatAmount; i++)
						{
							player.AddResearchedTech(techInfo.typeId, null);
						}
					}
					else
					{
						player.AddResearchedTech(techInfo.typeId, null);
					}
				}
			}
		}
		List<TechInfo> preResearchedTechs = new List<TechInfo>();
		codex.GetPreResearchedTechs(ref preResearchedTechs);
		foreach (TechInfo techInfo in preResearchedTechs)
		{
			foreach (Player player in playerManager.players)
			{
				player.AddResearchedTech(techInfo.typeId, null);
			}
		}

		OnProcessInitialTerritorySettings();

		// isFogOfWar is set last; environmentVariables got the same value earlier. The decoded
		// scenario terrain is dropped once its entities have been taken.
		isFogOfWar = sandboxGameSettings.fogOfWarSetting == GameSettingFogOfWar.ON;
		scenarioTerrainData = null;
		yield break;
	}

	/// <summary>
	/// Starts a new game on a generated map. In order: frontier scoring, mods and codex, rules,
	/// victory and market, terrain, derived groups, players with their overrides, then techs and
	/// territory.
	/// </summary>
	public IEnumerator PlayRandomGameCo(MapGenerationSettings mapGenerationSettings, string activeFrontierId, bool isFogOfWar, List<string> activeModIds, bool isDLC1Enabled)
	{
		Debug.Log("PlayRandomGameCo ----START - mapGenerationSettings:" + mapGenerationSettings);
		Debug.Log("PlayRandomGameCo ----START - activeModIds:" + (activeModIds != null ? activeModIds.PrintList() : "[null]"));
		startMode = StartMode.CREATE;
		this.mapGenerationSettings = mapGenerationSettings;
		this.activeFrontierId = activeFrontierId;
		// Frontier score mode is 0 with no tick limit, otherwise 1 if a CashMoney measurement
		// exists, otherwise 2 if a VictoryPoints one does; with neither it keeps its previous
		// value.
		if (mapGenerationSettings.tickLimit == 0)
			this.frontierScoreMode = 0;
		else if (mapGenerationSettings.victoryMeasurements.Exists((_vm) => { return _vm.typeId == ScenarioVictoryMeasurementId.CashMoney; }))
			this.frontierScoreMode = 1;
		else if (mapGenerationSettings.victoryMeasurements.Exists((_vm) => { return _vm.typeId == ScenarioVictoryMeasurementId.VictoryPoints; }))
			this.frontierScoreMode = 2;


		// A copy of the caller's list, so inserting the DLC id does not change the caller's list.
		this.activeModIds = new List<string>(activeModIds);
		if (isDLC1Enabled)
        {
			this.activeModIds.Insert(0, "**Core_DLC_1");
		}

		GenerateLatestCodex(true);
		creationCodex = codex;
		
		// The market is on for every random game; territory follows the map settings and fog of
		// war the argument.
		isMarketEnabled = true;
		isTerritoryEnabled = !mapGenerationSettings.isTerritoryDisabled;
		this.isFogOfWar = isFogOfWar;
		currentBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		minFixedRoadLength = codex.globalInfo.minFixedRoadLength = CoreManager.instance.defaultMinFixedPathLength;
		maxFixedRoadLength = codex.globalInfo.maxFixedRoadLength = CoreManager.instance.defaultMaxFixedPathLength;
		scenarioData = new ScenarioData() { scenarioId = ScenarioID._RANDOM };
		victoryData = new VictoryData();
		victoryData.OnCreation(ScenarioDifficulty.NORMAL, mapGenerationSettings.victoryConditions, null, mapGenerationSettings.victoryMeasurements, null);
		marketData = new MarketData();
		marketData.OnCreation();

		Debug.LogFormat("mapGenerationSettings.marketOverrideInfo: {0}", mapGenerationSettings.marketOverrideInfo);
		if (mapGenerationSettings.marketOverrideInfo != null)
		{
			marketData.ProcessOverrides(mapGenerationSettings.marketOverrideInfo);
		}

		gameTickLimit = mapGenerationSettings.tickLimit;
		if (gameTickLimit == 0)
			gameTickLimit = int.MaxValue;

		// Terrain must exist before land masses, groups and players, which all read the floor.
		GenerateTerrain(mapGenerationSettings);
		OnProcessTerrainLandMassIDs();
		OnProcessNaturalResourceGroups();
		OnProcessWaterContentGroups();
		Debug.Log("-------  mapGenerationSettings.players:" + mapGenerationSettings.players.PrintList());
		// Random players take both the map's player overrides and the game's own
		// playerOverridesInfo.
		playerManager.CreateRandomPlayers(mapGenerationSettings.players, mapGenerationSettings.playerOverrideInfo, playerOverridesInfo);
		if (mapGenerationSettings.techOverrideInfo != null)
		{
			foreach (TechOverrideTechInfo techInfo in mapGenerationSettings.techOverrideInfo.overrideTechs)
			{
				if (techInfo.presetType == TechOverrideTechInfo.TechPresetType.Researched)
				{
					foreach (Player player in playerManager.players)
					{
						player.AddResearchedTech(techInfo.techTypeId, null);
					}
				}
			}
		}

		if (!this.isMarketEnabled)
		{
			foreach (Player player in this.playerManager.players)
			{
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port);
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port_Large);
			}
		}

		if (mapGenerationSettings.buildingOverrideInfo != null)
		{
			foreach (BuildingOverrideBuildingInfo buildingInfo in mapGenerationSettings.buildingOverrideInfo.overrideBuildings)
			{
				if (buildingInfo.presetState == BuildingOverrideBuildingInfo.BuildingPresetState.Disabled)
				{
					foreach (Player player in playerManager.players)
					{
						player.buildingAvailabilityHash.Remove(buildingInfo.buildingTypeId);
					}
				}
			}
		}

		if (mapGenerationSettings.monumentBoostMultiplier > 1.0f)
		{
			foreach (Player player in playerManager.players)
			{
				player.proximityBoostMultipler = mapGenerationSettings.monumentBoostMultiplier;
			}
		}
		
		// Post-generation floor work runs here after players are placed.
		floorData.OnPostGeneration();
		List<TechInfo> preResearchedTechs = new List<TechInfo>();
		codex.GetPreResearchedTechs(ref preResearchedTechs);
		foreach (TechInfo techInfo in preResearchedTechs)
		{
			foreach (Player player in playerManager.players)
			{
				player.AddResearchedTech(techInfo.typeId, null);
			}
		}

		// Territory is claimed once every player has its headquarters; fog of war is pushed to the
		// environment last.
		OnProcessInitialTerritorySettings();
		environmentVariables.SetFogOfWar(isFogOfWar);
		yield break;
	}

	/// <summary>
	/// Loads a multiplayer save. The host announces the setup first, and the save is loaded through
	/// LoadSaveGameCo with these settings, which leaves starting to the network. Then the host
	/// waits for the human peers.
	/// </summary>
	public IEnumerator LoadMultiplayerSaveGameCo(MultiplayerGameSettings multiplayerGameSettings, SaveGame saveGame)
	{
		if (GameNetworkManager.instance.IsConnected() && GameNetworkManager.instance.IsHost())
		{
			// Sent with true here, and with false for a new game in PlayMultiplayerScenarioCo.
			GameNetworkManager.instance.SendGameSetup(true);
		}

		Debug.Log("MULTIPLAYER LOAD SAVE GAME");
		Debug.LogFormat("MULTIPLAYER LOAD SAVE GAME - multiplayerGameSettings: {0}", multiplayerGameSettings.playerSpecs.PrintList());
		this.multiplayerGameSettings = multiplayerGameSettings;
		// Runs the load as its own coroutine on CoreManager and resumes when it finishes.
		yield return CoreManager.instance.StartCoroutine(LoadSaveGameCo(saveGame, false, multiplayerGameSettings));

		Debug.Log("MULTIPLAYER CHECK FOR CONTINUE");
		if (GameNetworkManager.instance.IsHost())
		{
			Debug.Log("MULTIPLAYER WAITING FOR " + (playerManager.playerCount - playerManager.aiPlayerCount) + " players");
			Debug.LogFormat("GameNetworkManager.instance.SetupPlayerCount : {0}, playerManager.playerCount: {1}, playerManager.aiPlayerCount: {2}", GameNetworkManager.instance.SetupPlayerCount, playerManager.playerCount, playerManager.aiPlayerCount);
			// Polls once per frame until SetupPlayerCount equals the human players, playerCount
			// minus aiPlayerCount (4 players with 1 AI wait for 3), or until a resync is in
			// progress.
			while (!GameNetworkManager.instance.isResyncInProgress && GameNetworkManager.instance.SetupPlayerCount != playerManager.playerCount - playerManager.aiPlayerCount)
			{
				yield return null;
			}

			Debug.Log("MULTIPLAYER ALL CLIENTS SET UP, READY TO CONTINUE");
		}
		else
		{
			// Clients do not wait here; they reset the preset camera.
			CameraManager.instance.ResetPresetCam();
		}
	}

	/// <summary>
	/// Starts a new multiplayer game from the lobby settings: the host announces the setup, the
	/// random or scenario start runs, then the host waits for the human peers while each client
	/// reports that it is set up.
	/// </summary>
	public IEnumerator PlayMultiplayerScenarioCo(MultiplayerGameSettings multiplayerGameSettings)
	{
		Debug.Log("MULTIPLAYER SCENARIO");
		if (GameNetworkManager.instance.IsConnected() && GameNetworkManager.instance.IsHost())
		{
			GameNetworkManager.instance.SendGameSetup(false);
		}

		if (multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Random)
		{
			// Random games pass no frontier id; fog of war comes from the lobby setting.
			yield return CoreManager.instance.StartCoroutine(PlayRandomGameCo(multiplayerGameSettings.mapGenerationSettings, "", multiplayerGameSettings.fogOfWar == GameSettingFogOfWar.ON, multiplayerGameSettings.modIds, multiplayerGameSettings.isDLC1Enabled));
		}
		else
		{
			// Scenario games use MultiplayerManager's active scenario at NORMAL difficulty, not as
			// a scenario test.
			yield return CoreManager.instance.StartCoroutine(PlayScenarioCo(ResourceSingleton<MultiplayerManager>.Instance.activeScenarioGame, ScenarioDifficulty.NORMAL, false, multiplayerGameSettings.scenarioPublishedFileId, multiplayerGameSettings.modIds, multiplayerGameSettings));
		}

		// The lobby's time limit replaces whatever limit the start coroutine set; 0 months again
		// means unlimited.
		gameTickLimit = 50400 * multiplayerGameSettings.timeLimitInMonths;
		if (gameTickLimit == 0)
			gameTickLimit = int.MaxValue;

		Debug.Log("MULTIPLAYER CHECK FOR START");
		if (GameNetworkManager.instance.IsHost())
		{
			Debug.Log("WAITING FOR " + (playerManager.playerCount - playerManager.aiPlayerCount) + " players");
			Debug.LogFormat("GameNetworkManager.instance.SetupPlayerCount : {0}, playerManager.playerCount: {1}, playerManager.aiPlayerCount: {2}", GameNetworkManager.instance.SetupPlayerCount, playerManager.playerCount, playerManager.aiPlayerCount);
			// Unlike the load path, a resync in progress does not end this wait.
			while (GameNetworkManager.instance.SetupPlayerCount != playerManager.playerCount - playerManager.aiPlayerCount)
			{
				yield return null;
			}

			Debug.Log("ALL CLIENTS SET UP, READY TO START");
		}
		else
		{
			// Each client reports completion here; the host's loop above compares SetupPlayerCount
			// against the human player count.
			GameNetworkManager.instance.SendClientSetupComplete();
		}
	}

	#region Game state

	public enum Mode
	{
		GAME,
		MAP_EDITOR,
		DEV,
	}

	public enum NetworkMode
	{
		SINGLE_PLAYER,
		NETWORKED,
	}

	/// <summary>
	/// DEFAULT is normal play (also named NONE); REPLAY plays recorded commands back.
	/// </summary>
	public enum PlaybackMode
	{
		DEFAULT,
		REPLAY,
		NONE = DEFAULT,
	}

	public static Game instance;

	public Mode mode = Mode.GAME;
	public NetworkMode networkMode = NetworkMode.SINGLE_PLAYER;
	public PlaybackMode playbackMode = PlaybackMode.DEFAULT;
	public event Action<PlaybackMode> onPlaybackModeChanged;
	public StartMode startMode;

	/// <summary>
	/// Current tick, restored by Deserialise from a full save.
	/// </summary>
	public int gameTick;
	/// <summary>
	/// The tick at which time is up; each start coroutine sets it (int.MaxValue for no limit).
	/// </summary>
	public int gameTickLimit;

	/// <summary>
	/// Built by GenerateLatestCodex from activeModIds and replaced on each call.
	/// </summary>
	public Codex codex;
	/// <summary>
	/// The codex the game was created with; saved with the game.
	/// </summary>
	public Codex creationCodex;
	/// <summary>
	/// Mod ids the codex is built from; "**Core_DLC_1" turns on the DLC buildings, so start
	/// coroutines fill this before calling GenerateLatestCodex.
	/// </summary>
	public List<string> activeModIds = new List<string>();
	public List<ModInstance> activeModInstances = new List<ModInstance>();

	/// <summary>
	/// The bundle version readers go by: start coroutines set it to the save's or scenario's while
	/// decoding and building terrain, and to ProjectRomeSettings' version afterwards.
	/// </summary>
	public int currentBundleVersion;
	public int creationBundleVersion;
	public int scenarioBundleVersion;
	public bool hasRegisteredMismatch;

	public GameSettings settings = new GameSettings();
	public EnvironmentVariables environmentVariables = new EnvironmentVariables();
	public PlayerManager playerManager = new PlayerManager();
	/// <summary>
	/// The game's own player overrides; null when there are none.
	/// </summary>
	public PlayerOverridesInfo playerOverridesInfo;
	/// <summary>
	/// Replaced by GenerateTerrain or by Deserialise; the processing steps write land mass ids and
	/// owners into its tiles.
	/// </summary>
	public FloorData floorData;

	/// <summary>
	/// A _RANDOM scenario id marks a generated map; ReplaySaveGameCo branches on it.
	/// </summary>
	public ScenarioData scenarioData;
	public ScenarioTerrainData scenarioTerrainData;
	/// <summary>
	/// Read by Deserialise and parsed by CreateTerrainFromScenarioData; empty until something is
	/// decoded.
	/// </summary>
	public byte[] scenarioTerrainDataBuffer = new byte[0];
	/// <summary>
	/// The scenario the map editor builds; created by StartMapEditorCo and written by
	/// SaveScenarioEditorMap.
	/// </summary>
	public ScenarioGame editorCurrentScenarioGame;
	/// <summary>
	/// Set by PlaySandbox only for scenario tests.
	/// </summary>
	public ScenarioGame currentGameplayScenarioGame;
	public TutorialManager2 tutorialManager2;
	/// <summary>
	/// Set for generated maps; GenerateTerrain reads the size, seed and player count from it.
	/// </summary>
	public MapGenerationSettings mapGenerationSettings;
	public SandboxGameSettings sandboxGameSettings;
	public MultiplayerGameSettings multiplayerGameSettings;
	public VictoryData victoryData;
	public MarketData marketData;
	public ulong publishedFileId;
	public bool wasInitiatedAsAI;
	public bool designMode;

	/// <summary>
	/// Empty when no frontier is active; multiplayer random games pass an empty id.
	/// </summary>
	public string activeFrontierId = "";
	public bool isFrontierValid;
	/// <summary>
	/// 0 without a tick limit, 1 when scored on cash, 2 when scored on victory points.
	/// </summary>
	public int frontierScoreMode;
	public bool hasShownChallengeCompleteScreen;
	public bool isChallengeEnabled;

	public bool isSandbox;
	public bool isScenarioTest;
	public bool isMarketEnabled;
	public bool isTerritoryEnabled;
	public bool isFogOfWar;
	public bool isFreeConstruction;
	public bool isFreeLandRoutes;
	public bool isFreeResourceCreation;
	public bool isSpacePortsUnlimited;
	public bool isMonumentUnlimited;
	public bool isElevatedRailUnrestricted;

	public int minFixedRoadLength;
	public int maxFixedRoadLength;

	#endregion

	#region Entities

	/// <summary>
	/// Last uid handed out; RegisterNewEntity pre-increments it, so with 0 the first entity gets
	/// uid 1.
	/// </summary>
	public int currentEntityUId;
	public int currentTransportConnectionUIdCounter;
	/// <summary>
	/// Every registered entity by uid; dummy entities with uid -1 are never added.
	/// </summary>
	public Dictionary<int, Entity> entityDict = new Dictionary<int, Entity>();
	/// <summary>
	/// Entities whose CustomUpdate runs every tick.
	/// </summary>
	public LinkedList<Entity> dirtyEntities = new LinkedList<Entity>();
	/// <summary>
	/// Uids of the dirty entities read from a save, resolved in OnPostDeserialise.
	/// </summary>
	public int[] ppDirtyEntitiesUIds = new int[0];

	public List<Animal> animals = new List<Animal>();
	public List<Boat> boats = new List<Boat>();
	public List<Bridge> bridges = new List<Bridge>();
	public List<Cliff> cliffs = new List<Cliff>();
	public List<Flag> flags = new List<Flag>();
	public List<Flora> floras = new List<Flora>();
	public Dictionary<FloraID, List<Flora>> floraDict = new Dictionary<FloraID, List<Flora>>();
	public List<MountainNaturalResourceMine> mountainNaturalResourceMines = new List<MountainNaturalResourceMine>();
	public List<Ice> ices = new List<Ice>();
	public List<LandRoute> landRoutes = new List<LandRoute>();
	public List<NaturalResource> naturalResources = new List<NaturalResource>();
	public List<Projectile> projectiles = new List<Projectile>();
	public List<RoadBridge> roadBridges = new List<RoadBridge>();
	public List<RoadBridgeSegment> roadBridgeSegments = new List<RoadBridgeSegment>();
	public List<Structure> structures = new List<Structure>();
	public List<Track> tracks = new List<Track>();
	public List<Train> trains = new List<Train>();
	public List<TrainEngine> trainEngines = new List<TrainEngine>();
	public List<TrainHopper> trainHoppers = new List<TrainHopper>();
	public List<Tunnel> tunnels = new List<Tunnel>();
	public List<TunnelSegment> tunnelSegments = new List<TunnelSegment>();
	public List<Utility> utilities = new List<Utility>();
	public List<WaterContent> waterContents = new List<WaterContent>();
	public List<Building> unownedBuildings = new List<Building>();
	public List<Structure> unownedStructures = new List<Structure>();

	/// <summary>
	/// Rebuilt by OnProcessNaturalResourceGroups; the dict maps each group id, equal to its list
	/// index, to the group.
	/// </summary>
	public List<NaturalResourceGroup> naturalResourceGroups = new List<NaturalResourceGroup>();
	public Dictionary<int, NaturalResourceGroup> naturalResourceGroupDict = new Dictionary<int, NaturalResourceGroup>();
	public List<WaterContentGroup> waterContentGroups = new List<WaterContentGroup>();
	public Dictionary<int, WaterContentGroup> waterContentGroupDict = new Dictionary<int, WaterContentGroup>();
	public List<TrackTile> trackTiles = new List<TrackTile>();

	/// <summary>
	/// Player-owned buildings, units, items and unit demands read from a save; players take them
	/// over in OnPostDeserialise.
	/// </summary>
	public List<Building> allLoadedBuildings = new List<Building>();
	public List<Unit> allLoadedUnits = new List<Unit>();
	public List<Item> allLoadedItems = new List<Item>();
	public List<UnitDemand> allLoadedUnitDemands = new List<UnitDemand>();

	/// <summary>
	/// The players' buildings, units, items and unit demands gathered into flat lists while saving.
	/// </summary>
	public List<Building> serialiseAllBuildings = new List<Building>();
	public List<Unit> serialiseAllUnits = new List<Unit>();
	public List<Item> serialiseAllItems = new List<Item>();
	public List<UnitDemand> serialiseAllUnitDemands = new List<UnitDemand>();

	/// <summary>
	/// Returns the entity with the given uid, or null when there is none or it is not a T.
	/// </summary>
	public T GetEntityByUId<T>(int uid) where T : Entity
	{
		Entity entity;
		// The cast gives null when the uid exists but belongs to an entity of another type.
		if (entityDict.TryGetValue(uid, out entity))
		{
			return entity as T;
		}

		return null;
	}

	/// <summary>
	/// Makes a registered entity of the given type id: Entity.GenerateObject makes the class its
	/// codex info names (e.g. TreeField), then it gets the next uid and is added to entityDict.
	/// </summary>
	public T CreateEntity<T>(byte typeId) where T : Entity
	{
		T entity = Entity.GenerateObject<T>(typeId);
		RegisterNewEntity(entity);
		return entity;
	}

	/// <summary>
	/// As CreateEntity, with the structure info given by the caller.
	/// </summary>
	public T CreateEntity<T>(StructureInfo info, byte typeId) where T : Entity
	{
		T entity = Entity.GenerateObject<T>(info, typeId);
		RegisterNewEntity(entity);
		return entity;
	}

	/// <summary>
	/// Makes an entity like CreateEntity but leaves it out of the game: it gets uid -1 and is not
	/// registered (used for dummy flags and routes).
	/// </summary>
	public T CreateDummyEntity<T>(byte typeId) where T : Entity
	{
		T entity = Entity.GenerateObject<T>(typeId);
		entity.uid = -1;
		return entity;
	}

	/// <summary>
	/// Unregisters a destroyed entity: it leaves entityDict, stops updating and is torn down.
	/// </summary>
	public void OnEntityDestroyed(Entity entity)
	{
		// Removing an entity that is missing from either collection leaves that collection
		// unchanged.
		entityDict.Remove(entity.uid);
		dirtyEntities.Remove(entity);
		entity.Destroy();
	}

	void RegisterNewEntity(Entity entity)
	{
		// Dictionary.Add throws if the uid is already used, for example if the counter lags behind
		// loaded uids; CreateTerrainFromScenarioData raises the counter to the scenario's highest
		// uid to prevent this.
		entity.uid = ++currentEntityUId;
		entityDict.Add(entity.uid, entity);
	}

	#endregion

	#region Timestamps and demands

	public Dictionary<int, List<EntityActionTimestamp>> entityActionTimestampDict = new Dictionary<int, List<EntityActionTimestamp>>();
	/// <summary>
	/// The current tick's entity actions, copied out so actions may schedule others while they run.
	/// </summary>
	public List<EntityActionTimestamp> processEntityActionTimestampList = new List<EntityActionTimestamp>();
	public Dictionary<int, List<PlayerActionTimestamp>> playerActionTimestampDict = new Dictionary<int, List<PlayerActionTimestamp>>();
	public Dictionary<int, List<BuildingActiveNeedTimestamp>> buildingActiveNeedsTimestamps = new Dictionary<int, List<BuildingActiveNeedTimestamp>>();
	public Dictionary<int, List<ItemDemand>> itemDemandTimestampDict = new Dictionary<int, List<ItemDemand>>();
	public Dictionary<int, List<ItemCategoryDemand>> itemCategoryDemandTimestamps = new Dictionary<int, List<ItemCategoryDemand>>();
	public Dictionary<int, List<UnitDemand>> unitDemandTimestamps = new Dictionary<int, List<UnitDemand>>();

	/// <summary>
	/// Fills the sync check arrays: for each player, unitCount slots of unit uid and position and
	/// itemCount slots of item uid and last storage tick.
	/// </summary>
	public void GetSyncCheckDataV2(int unitCount, int itemCount, ref int[] unitUIds, ref int[] unitPosXs, ref int[] unitPosYs, ref int[] itemUIds, ref int[] itemLastCurrentStorageAddedTicks)
	{
		// Slots a player has no unit or item for stay 0.
		for (int p = 0; p < playerManager.playerCount; p++)
		{
			// Slots are laid out player by player: with unitCount 4, player 2's unit 1 goes to
			// index 2*4+1 = 9. Each array must hold playerCount times its count, and players with
			// more units or items than the count send only their first ones.
			Player player = playerManager.players[p];
			for (int i = 0; i < unitCount && i < player.units.Count; i++)
			{
				Unit unit = player.units[i];
				unitUIds[p * unitCount + i] = unit.uid;
				unitPosXs[p * unitCount + i] = unit.layer.coord.x;
				unitPosYs[p * unitCount + i] = unit.layer.coord.y;
			}
			for (int i = 0; i < itemCount && i < player.items.Count; i++)
			{
				itemUIds[p * itemCount + i] = player.items[i].uid;
				itemLastCurrentStorageAddedTicks[p * itemCount + i] = player.items[i].lastCurrentStorageAddedTick;
			}
		}
	}

	#endregion

	#region User commands

	public int currentUserCommandUId;
	/// <summary>
	/// Commands waiting to run, by the tick they run at.
	/// </summary>
	public Dictionary<int, List<UserCommand>> allUserCommandsTimestampDict = new Dictionary<int, List<UserCommand>>();
	public List<UserCommand> processedUserCommands = new List<UserCommand>();
	public List<UserCommand> sinceLastLoadProcessedUserCommands = new List<UserCommand>();
	public List<UserCommand> sinceLastAutoSaveProcessedUserCommands = new List<UserCommand>();
	public List<UserCommand> sinceOldestAutoSaveProcessedUserCommands = new List<UserCommand>();
	public bool doesNeedToClearAutosaveCommands;
	/// <summary>
	/// Commands older than this tick leave sinceOldestAutoSaveProcessedUserCommands at the next
	/// command; -1 when no trim is pending.
	/// </summary>
	public int clearOldestAutoSaveCommandTick = -1;
	/// <summary>
	/// The tick each autosave slot was last written at.
	/// </summary>
	public Dictionary<int, int> autosaveIdTickDict = new Dictionary<int, int>();
	public byte[] lastSaveGameData;
	public bool isReplayFollow;

	public List<string> customLogs = new List<string>();

	public void AddCustomLog(DebugGameCustomLogCommand.Entry entry)
	{
		// Each entry is kept as its string; the list is restored by Deserialise.
		customLogs.Add(entry.ToString());
	}

	#endregion

	#region Multiplayer

	/// <summary>
	/// The last tick this peer may run to.
	/// </summary>
	public int mpMaxTick;
	/// <summary>
	/// Tick of each announced command, by command uid, until it arrives.
	/// </summary>
	public Dictionary<int, int> mpFutureUserCommandTimestampDict = new Dictionary<int, int>();
	/// <summary>
	/// The earliest tick an announced command is still awaited at; int.MaxValue when none is.
	/// </summary>
	public int mpNextFutureUserCommandTick = int.MaxValue;
	/// <summary>
	/// When waiting for an awaited command started; below -100 when not waiting.
	/// </summary>
	public float mpNextFutureUserCommandStartWaitTime = float.MinValue;
	/// <summary>
	/// Seconds to wait for an awaited command before reporting a timing desync.
	/// </summary>
	public float mpNextFutureUserCommandStartMaxWaitTime = 10f;
	/// <summary>
	/// A client's sync check data by tick, compared with the host's.
	/// </summary>
	public Dictionary<int, SyncCheckData> multiplayerSyncCheckDataDict = new Dictionary<int, SyncCheckData>();

	#endregion

	#region Game creation

	/// <summary>
	/// Builds codex from the info lists of the core game and the active mods.
	/// </summary>
	public void GenerateLatestCodex(bool isForced)
	{
		// A new codex replaces the old one, and FloorData's static terrain constants are refreshed
		// from its terrain info, so they apply to every floor from this call on.
		codex = new Codex();
		codex.terrainInfo.Init();
		FloorData.seaLevel = codex.terrainInfo.seaLevel;
		FloorData.unitHeightLeewayNeeded = codex.terrainInfo.unitHeightLeewayNeeded;
		FloorData.maxPathSlope = codex.terrainInfo.maxPathSlope;

		// DLC buildings are included only when the DLC id is in activeModIds at call time.
		bool isDLC1 = activeModIds != null && activeModIds.Contains("**Core_DLC_1");
		foreach (BuildingInfo info in Buildings.Get())
			codex.AddInfo(info);
		if (isDLC1)
		{
			foreach (BuildingInfo info in Buildings.GetDLC1())
				codex.AddInfo(info);
		}
		foreach (TrackInfo info in Tracks.Get())
		{
			// Track infos get their entity type set to TRACK before being added.
			info.type = EntityInfo.Type.TRACK;
			codex.AddInfo(info);
		}
		// Techs go straight into techInfos instead of through AddInfo.
		codex.techInfos.AddRange(Techs.Get());
		foreach (ItemInfo info in Items.Get())
			codex.AddInfo(info);
		foreach (UnitInfo info in Units.Get())
			codex.AddInfo(info);
		foreach (StructureInfo info in Structures.Get())
			codex.AddInfo(info);
		Floras.Get().ForEach(codex.AddInfo);
		Trains.Get().ForEach(codex.AddInfo);
		WaterContents.Get().ForEach(codex.AddInfo);
		Boats.Get().ForEach(codex.AddInfo);
		Animals.Get().ForEach(codex.AddInfo);
		Projectiles.Get().ForEach(codex.AddInfo);
		Utilities.Get().ForEach(codex.AddInfo);
	}

	/// <summary>
	/// Builds the floor from the settings' seed: corner heights from a smoothed coarse random grid,
	/// water over land below sea level, and a start location per player.
	/// </summary>
	public void GenerateTerrain(MapGenerationSettings mapGenerationSettings)
	{
		int width = mapGenerationSettings.width, height = mapGenerationSettings.height;
		int seaLevel = codex.terrainInfo.seaLevel;
		System.Random random = new System.Random(mapGenerationSettings.seed);
		// A coarse grid of random values, one per 8 tiles, with two extra rows and columns so the
		// far edge still has a next cell: width 64 gives 10 columns, and the last corner reads
		// columns 8 and 9.
		const int cellSize = 8;
		float[,] grid = new float[width / cellSize + 2, height / cellSize + 2];
		for (int x = 0; x < grid.GetLength(0); x++)
			for (int y = 0; y < grid.GetLength(1); y++)
				grid[x, y] = (float)random.NextDouble();
		// Corner heights are shared by the up to four tiles that meet there.
		int[,] corners = new int[width + 1, height + 1];
		for (int x = 0; x <= width; x++)
		{
			for (int y = 0; y <= height; y++)
			{
				// Each corner blends the four grid values around it, eased by SmoothStep first
				// along x and then along y.
				int gx = x / cellSize, gy = y / cellSize;
				float tx = SmoothStep((x % cellSize) / (float)cellSize), ty = SmoothStep((y % cellSize) / (float)cellSize);
				float south = grid[gx, gy] + (grid[gx + 1, gy] - grid[gx, gy]) * tx;
				float north = grid[gx, gy + 1] + (grid[gx + 1, gy + 1] - grid[gx, gy + 1]) * tx;
				// The blended value lies in [0, 1), is shifted by 0.35 and scaled by 60: 0.35
				// lands on sea level, values near 1 reach sea level plus 39, and 0 gives sea level
				// minus 21.
				corners[x, y] = seaLevel + Mathf.RoundToInt((south + (north - south) * ty - 0.35f) * 60f);
			}
		}

		// One land layer per tile, built from the four corner heights it shares with its
		// neighbours.
		floorData = new FloorData() { width = width, height = height, tiles = new FloorTile[width, height] };
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				FloorTile tile = new FloorTile() { coord = new FloorIntVector2(x, y) };
				// Corner order is the two y+1 corners, then the two y corners, each with the lower
				// x first.
				int[] landHeights = new int[] { corners[x, y + 1], corners[x + 1, y + 1], corners[x, y], corners[x + 1, y] };
				tile.landLayer = AddGeneratedLayer(tile, FloorTileLayer.Type.LAND, landHeights, new int[4]);
				// A tile whose land dips below sea level gets a water layer on top, flat at sea
				// level, with a bed that follows the land but is clamped to sea level.
				if (tile.landLayer.lowHeight < seaLevel)
				{
					int[] seaBed = new int[4];
					for (int i = 0; i < 4; i++)
						seaBed[i] = Math.Min(landHeights[i], seaLevel);
					AddGeneratedLayer(tile, FloorTileLayer.Type.WATER, new int[] { seaLevel, seaLevel, seaLevel, seaLevel }, seaBed);
				}
				floorData.tiles[x, y] = tile;
			}
		}

		// A start needs dry land around it, level enough for a building to be levelled on.
		const int startRadius = 3;
		List<FloorIntVector2> candidates = new List<FloorIntVector2>();
		// Candidates keep a 3-tile margin from the edge, so width 64 allows x from 3 to 60. The
		// window checks corners x-3 to x+4, which bound the 7 by 7 tiles around the candidate.
		for (int x = startRadius; x < width - startRadius; x++)
		{
			for (int y = startRadius; y < height - startRadius; y++)
			{
				int min = int.MaxValue, max = int.MinValue;
				for (int i = x - startRadius; i <= x + startRadius + 1; i++)
				{
					for (int j = y - startRadius; j <= y + startRadius + 1; j++)
					{
						min = Math.Min(min, corners[i, j]);
						max = Math.Max(max, corners[i, j]);
					}
				}
				// Accepted when every corner is above sea level and the gap between the lowest and
				// highest corner is at most maxAdjustFromCoreHeight.
				if (min > seaLevel && max - min <= codex.terrainInfo.maxAdjustFromCoreHeight)
					candidates.Add(new FloorIntVector2(x, y));
			}
		}
		// The first start is the candidate farthest from the centre, each next one the farthest from those taken.
		floorData.startCoords = new List<FloorIntVector2>();
		FloorIntVector2 centre = new FloorIntVector2(width / 2, height / 2);
		// Ties keep the candidate found first, since only a strictly larger distance replaces the
		// best. Taken coords leave the list, and running out of candidates throws
		// InvalidOperationException.
		for (int p = 0; p < mapGenerationSettings.players.Count; p++)
		{
			if (candidates.Count == 0)
				throw new InvalidOperationException("GenerateTerrain: no room for the start of player " + p);
			int bestIndex = 0, bestDistance = -1;
			for (int c = 0; c < candidates.Count; c++)
			{
				int distance = p == 0 ? SqrDistance(candidates[c], centre) : int.MaxValue;
				foreach (FloorIntVector2 startCoord in floorData.startCoords)
					distance = Math.Min(distance, SqrDistance(candidates[c], startCoord));
				if (distance > bestDistance)
				{
					bestDistance = distance;
					bestIndex = c;
				}
			}
			floorData.startCoords.Add(candidates[bestIndex]);
			candidates.RemoveAt(bestIndex);
		}
		Debug.LogFormat("GenerateTerrain seed:{0} size:{1}x{2} startCoords:{3}", mapGenerationSettings.seed, width, height, floorData.startCoords.PrintList());
	}

	static float SmoothStep(float t)
	{
		// Ease curve 3t^2 - 2t^3: 0 at 0 and 1 at 1, with zero slope at both ends; t = 0.25 gives
		// 0.15625 and t = 0.5 gives 0.5.
		return t * t * (3f - 2f * t);
	}

	static int SqrDistance(FloorIntVector2 a, FloorIntVector2 b)
	{
		// Squared distance is enough here, since it is only used to compare and order candidates.
		return (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y);
	}

	/// <summary>
	/// Puts a new layer on top of the tile's stack, its shown and stored heights its upper heights.
	/// </summary>
	static FloorTileLayer AddGeneratedLayer(FloorTile tile, FloorTileLayer.Type type, int[] upperHeights, int[] lowerHeights)
	{
		// The render and stored arrays are clones, so later edits to the upper heights do not move
		// them; the upper and lower arrays themselves are kept by reference.
		FloorTileLayer layer = new FloorTileLayer() { coord = tile.coord, parentTile = tile, type = type, upperHeightData = upperHeights, lowerHeightData = lowerHeights, renderUpperHeightData = (int[])upperHeights.Clone(), storedHeightData = (int[])upperHeights.Clone() };
		// Links the new layer both ways with the layer below; a tile's first layer has none.
		if (tile.layers.Count > 0)
		{
			layer.layerBelow = tile.layers[tile.layers.Count - 1];
			layer.layerBelow.layerAbove = layer;
		}
		tile.layers.Add(layer);
		return layer;
	}

	/// <summary>
	/// Gives each set of connected dry tiles (no water layer) its own landMassId; water tiles get -1.
	/// </summary>
	public void OnProcessTerrainLandMassIDs()
	{
		// Labels are reset first, so a rerun numbers land masses again from 0.
		foreach (FloorTile tile in floorData.tiles)
			tile.landMassId = -1;
		int nextId = 0;
		Queue<FloorTile> queue = new Queue<FloorTile>();
		// Breadth-first flood fill from each unlabelled dry tile through
		// GetNeighbouringFloorTiles; each fill takes the next id, so ids run 0, 1, 2 in tile scan
		// order.
		foreach (FloorTile tile in floorData.tiles)
		{
			if (tile.landMassId >= 0 || tile.HasLayer(FloorTileLayer.Type.WATER))
				continue;
			tile.landMassId = nextId;
			queue.Enqueue(tile);
			while (queue.Count > 0)
			{
				foreach (FloorTile neighbour in floorData.GetNeighbouringFloorTiles(queue.Dequeue()))
				{
					if (neighbour.landMassId < 0 && !neighbour.HasLayer(FloorTileLayer.Type.WATER))
					{
						neighbour.landMassId = nextId;
						queue.Enqueue(neighbour);
					}
				}
			}
			nextId++;
		}
	}

	public void OnProcessNaturalResourceGroups()
	{
		// Rebuilt from scratch each time; group ids equal list indices, and the type comes from
		// the first member, which every member shares.
		naturalResourceGroups.Clear();
		naturalResourceGroupDict.Clear();
		foreach (List<NaturalResource> members in GroupTouchingEntities(naturalResources))
		{
			NaturalResourceGroup group = new NaturalResourceGroup() { id = naturalResourceGroups.Count, typeId = members[0].typeId, naturalResources = members };
			naturalResourceGroups.Add(group);
			naturalResourceGroupDict[group.id] = group;
		}
	}

	public void OnProcessWaterContentGroups()
	{
		// Same rebuild as the natural resource groups, over waterContents.
		waterContentGroups.Clear();
		waterContentGroupDict.Clear();
		foreach (List<WaterContent> members in GroupTouchingEntities(waterContents))
		{
			WaterContentGroup group = new WaterContentGroup() { id = waterContentGroups.Count, typeId = members[0].typeId, waterContents = members };
			waterContentGroups.Add(group);
			waterContentGroupDict[group.id] = group;
		}
	}

	/// <summary>
	/// Splits entities into groups of one type whose base layers are on the same or side-by-side tiles.
	/// </summary>
	static List<List<T>> GroupTouchingEntities<T>(List<T> entities) where T : Entity
	{
		// Indexes entities by every tile their base layers cover, so an entity spanning several
		// tiles appears under each of them.
		Dictionary<FloorIntVector2, List<T>> coordDict = new Dictionary<FloorIntVector2, List<T>>();
		foreach (T entity in entities)
		{
			foreach (FloorTileLayer layer in GetBaseLayers(entity))
			{
				if (!coordDict.TryGetValue(layer.coord, out List<T> list))
					coordDict[layer.coord] = list = new List<T>();
				list.Add(entity);
			}
		}
		List<List<T>> groups = new List<List<T>>();
		HashSet<T> grouped = new HashSet<T>();
		// ZERO is added to the directions so entities on the same tile join as well.
		List<FloorIntVector2> directions = new List<FloorIntVector2>(FloorIntVector2.GetDirections()) { FloorIntVector2.ZERO };
		foreach (T entity in entities)
		{
			// HashSet.Add returns false for an entity already grouped, so each entity ends up in
			// exactly one group.
			if (!grouped.Add(entity))
				continue;
			List<T> group = new List<T>() { entity };
			// The group grows while it is scanned, so the loop also reaches members added on the
			// way; a chain of touching entities forms one group even when its ends are far apart.
			for (int m = 0; m < group.Count; m++)
			{
				foreach (FloorTileLayer layer in GetBaseLayers(group[m]))
				{
					foreach (FloorIntVector2 direction in directions)
					{
						if (!coordDict.TryGetValue(layer.coord + direction, out List<T> others))
							continue;
						foreach (T other in others)
						{
							// Only entities with the seed's byte type join; a different type on a
							// touching tile is left for a group of its own.
							if (other.byteTypeId == entity.byteTypeId && grouped.Add(other))
								group.Add(other);
						}
					}
				}
			}
			groups.Add(group);
		}
		return groups;
	}

	static List<FloorTileLayer> GetBaseLayers(Entity entity)
	{
		// Additional base layers come first and the main base layer last.
		List<FloorTileLayer> layers = new List<FloorTileLayer>(entity.occupierData.additionalBaseLayers);
		layers.Add(entity.occupierData.mainBaseLayer);
		return layers;
	}

	/// <summary>
	/// With territory on, each player owns the tiles within the initial territory radius of its
	/// headquarters.
	/// </summary>
	public void OnProcessInitialTerritorySettings()
	{
		if (!isTerritoryEnabled)
			return;
		// Each player scans the square of side 2*radius+1 around its headquarters' main tile and
		// keeps the tiles within radius, skipping null tiles. A player later in the list
		// overwrites earlier owners where areas overlap.
		int radius = codex.globalInfo.initialTerritoryRadius;
		foreach (Player player in playerManager.players)
		{
			if (player.headquarters == null)
				continue;
			FloorIntVector2 center = player.headquarters.occupierData.mainBaseLayer.coord;
			for (int x = center.x - radius; x <= center.x + radius; x++)
			{
				for (int y = center.y - radius; y <= center.y + radius; y++)
				{
					FloorTile tile = floorData.GetFloorTile(new FloorIntVector2(x, y));
					if (tile != null && FloorIntVector2.Distance(center, tile.coord) <= radius)
						tile.owner = player;
				}
			}
			// Tiles under the headquarters' other base layers are claimed even when they lie
			// outside the radius.
			foreach (FloorTileLayer layer in player.headquarters.occupierData.additionalBaseLayers)
				layer.parentTile.owner = player;
		}
	}

	/// <summary>
	/// Builds the floor and the map's entities from scenarioTerrainData, read from its buffer.
	/// </summary>
	public void CreateTerrainFromScenarioData()
	{
		// Reads scenarioTerrainDataBuffer from offset 0, then appends the terrain's floras,
		// natural resources, water contents and utilities to the game's lists, keeping any
		// existing entries.
		scenarioTerrainData = new ScenarioTerrainData();
		scenarioTerrainData.Deserialise(scenarioTerrainDataBuffer, 0);
		floras.AddRange(scenarioTerrainData.floras);
		naturalResources.AddRange(scenarioTerrainData.naturalResources);
		waterContents.AddRange(scenarioTerrainData.waterContents);
		utilities.AddRange(scenarioTerrainData.utilities);
		// New entities continue after the scenario's highest uid.
		foreach (Entity entity in scenarioTerrainData.GetEntities())
			currentEntityUId = Math.Max(currentEntityUId, entity.uid);
	}

	/// <summary>
	/// Starts a scenario game (also the scenario path of a multiplayer game).
	/// </summary>
	public IEnumerator PlayScenarioCo(ScenarioGame scenarioGame, ScenarioDifficulty difficulty, bool isScenarioTest, ulong publishedFileId, List<string> injActiveModIds, MultiplayerGameSettings multiplayerGameSettings)
	{
		// Steps run in a fixed order: mods and codex, decoding the scenario's game data, terrain,
		// then victory, market, links, groups, players, techs and territory.
		startMode = StartMode.CREATE;
		this.isScenarioTest = isScenarioTest;
		this.publishedFileId = publishedFileId;
		scenarioData = scenarioGame.scenarioData;
		scenarioData.difficulty = difficulty;
		// All three versions take the scenario's bundle version while the game data and terrain
		// are read; currentBundleVersion switches to the build's once the terrain is built.
		SaveGameManager.currentDeserialiseBundleVersion = currentBundleVersion = scenarioBundleVersion = scenarioGame.bundleVersion;
		activeModIds = new List<string>(scenarioData.requiredModIds);
		if (scenarioData.isDLC1Enabled || (multiplayerGameSettings != null && multiplayerGameSettings.isDLC1Enabled))
			activeModIds.Insert(0, "**Core_DLC_1");
		if (injActiveModIds != null)
			activeModIds.AddRange(injActiveModIds);
		GenerateLatestCodex(true);
		creationCodex = codex;
		// The scenario's game data is copied into the shared temp buffer, which must be at least
		// as long, and decoded; with startMode CREATE and normal playback, Deserialise stops after
		// the terrain buffer.
		Buffer.BlockCopy(scenarioGame.gameData, 0, ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer, 0, scenarioGame.gameData.Length);
		Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer);
		scenarioData = scenarioGame.scenarioData;
		this.multiplayerGameSettings = multiplayerGameSettings;
		// Set after Deserialise, which reads both flags from the data; PlayScenarioCo turns
		// territory on whatever the data holds.
		isMarketEnabled = scenarioData.isMarketEnabled;
		isTerritoryEnabled = true;
		creationBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		CreateTerrainFromScenarioData();
		currentBundleVersion = creationBundleVersion;
		victoryData = new VictoryData();
		victoryData.OnCreation(difficulty, scenarioData.GetVictoryConditions(difficulty), scenarioData.victoryConditionGroups, scenarioData.GetVictoryMeasurements(), scenarioData.GetVictoryMedalBoundaries(difficulty));
		marketData = new MarketData();
		marketData.OnCreation();
		if (scenarioData.marketOverrideInfo != null)
			marketData.ProcessOverrides(scenarioData.marketOverrideInfo);
		gameTickLimit = 50400 * scenarioData.timeLimitInMonths;
		if (gameTickLimit == 0)
			gameTickLimit = int.MaxValue;
		// Fog of war is on only for a multiplayer game whose fog setting is ON.
		isFogOfWar = multiplayerGameSettings != null && multiplayerGameSettings.fogOfWar == GameSettingFogOfWar.ON;
		environmentVariables.SetFogOfWar(isFogOfWar);
		OnPostDeserialise();
		// Road length limits come from CoreManager's defaults, as in the other create paths.
		minFixedRoadLength = codex.globalInfo.minFixedRoadLength = CoreManager.instance.defaultMinFixedPathLength;
		maxFixedRoadLength = codex.globalInfo.maxFixedRoadLength = CoreManager.instance.defaultMaxFixedPathLength;
		OnProcessTerrainLandMassIDs();
		OnProcessNaturalResourceGroups();
		OnProcessWaterContentGroups();
		// Scenario players get no sandbox settings on this path.
		playerManager.CreateScenarioPlayers(scenarioData, wasInitiatedAsAI, null, playerOverridesInfo);
		if (!isMarketEnabled)
		{
			foreach (Player player in playerManager.players)
			{
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port);
				player.buildingAvailabilityHash.Remove(BuildingID.Space_Port_Large);
			}
		}
		List<TechInfo> preResearchedTechs = new List<TechInfo>();
		codex.GetPreResearchedTechs(ref preResearchedTechs);
		foreach (TechInfo techInfo in preResearchedTechs)
			foreach (Player player in playerManager.players)
				player.AddResearchedTech(techInfo.typeId, null);
		OnProcessInitialTerritorySettings();
		scenarioTerrainData = null;
		yield break;
	}

	#endregion

	#region Map editor

	/// <summary>
	/// Starts the map editor on a map generated as a random game's is; Player.mapEditor owns every tile.
	/// </summary>
	public IEnumerator StartMapEditorCo(MapGenerationSettings mapGenerationSettings)
	{
		startMode = StartMode.CREATE;
		// MAP_EDITOR mode also makes any later Deserialise read only the header.
		mode = Mode.MAP_EDITOR;
		this.mapGenerationSettings = mapGenerationSettings;
		GenerateLatestCodex(true);
		creationCodex = codex;
		currentBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		editorCurrentScenarioGame = new ScenarioGame();
		// The editor's new scenario data becomes the game's scenarioData.
		scenarioData = editorCurrentScenarioGame.scenarioData;
		GenerateTerrain(mapGenerationSettings);
		// The editor's terrain data holds the game's own floor and lists, so a save writes them as they are.
		scenarioTerrainData = new ScenarioTerrainData() { floorData = floorData, floras = floras, naturalResources = naturalResources, waterContents = waterContents, utilities = utilities };
		// The editor player becomes Player.me as well as Player.mapEditor.
		Player.me = Player.mapEditor = new Player() { gameId = 253, name = "mapEditor" };
		foreach (FloorTile tile in floorData.tiles)
			tile.SetMapEditorOwner();
		RefreshAllFogOfWar();
		yield break;
	}

	/// <summary>
	/// The editor's scenario windows: title, thumbnail and the scenario data (teams, players, goals, market).
	/// </summary>
	public void SetScenarioEditorDetails(string title, Texture2D thumbnail, ScenarioData scenarioData)
	{
		editorCurrentScenarioGame.title = title;
		editorCurrentScenarioGame.thumbnail = thumbnail;
		// Both fields point at the same ScenarioData, so later edits show through either.
		editorCurrentScenarioGame.scenarioData = this.scenarioData = scenarioData;
	}

	/// <summary>
	/// Puts the start marker of a scenario player (of team teamIndex, or a loose one for -1) on the layer.
	/// </summary>
	public Utility PlaceScenarioStartMarker(int teamIndex, int playerIndex, FloorTileLayer layer, FloorIntVector2 rotation)
	{
		ScenarioData data = editorCurrentScenarioGame.scenarioData;
		// A negative teamIndex picks playerIndex from the loose player list; otherwise it picks
		// from that team's players.
		ScenarioPlayer scenarioPlayer = teamIndex < 0 ? data.players[playerIndex] : data.teams[teamIndex].players[playerIndex];
		Utility oldMarker = scenarioPlayer.GetStartMarker();
		// Any earlier marker is destroyed first, so placing the marker again moves it.
		if (oldMarker != null)
			DestroyUtility(oldMarker);
		Utility marker = CreateEntity<Utility>((byte)UtilityID.Scenario_Player_Start_Marker);
		marker.AddDataComponent(new EntityOccupierData());
		// The marker occupies only the given layer, as a HARD occupier, with the given rotation.
		marker.occupierData.OccupyLayers(layer, new List<FloorTileLayer>(), rotation, FloorTileLayer.OccupierType.HARD);
		utilities.Add(marker);
		// The player's headquarters start is stored as a reference to the layer.
		scenarioPlayer.hqStartingLayerRef = layer.GetRef();
		return marker;
	}

	public void DestroyUtility(Utility utility)
	{
		// The utility leaves utilities before OnEntityDestroyed unregisters and destroys it.
		utilities.Remove(utility);
		OnEntityDestroyed(utility);
	}

	/// <summary>
	/// The editor's verify button: refreshes the verification and gives the errors it lists.
	/// </summary>
	public List<ScenarioGameVerificationError> VerifyScenarioEditor()
	{
		// The returned list is the scenario game's own tempVerificationErrors.
		RefreshScenarioEditorMapVerification();
		return editorCurrentScenarioGame.tempVerificationErrors;
	}

	/// <summary>
	/// Saves the edited map as a scenario file: the editor's game data (settings and terrain) goes in the file.
	/// </summary>
	public void SaveScenarioEditorMap(string filename)
	{
		RefreshScenarioEditorMapVerification();
		SaveGameManager saveGameManager = ResourceSingleton<SaveGameManager>.Instance;
		// GetSerialisation writes into the temp buffer and returns the length used; exactly that
		// many bytes become gameData.
		saveGameManager.lastTempGameBufferLength = GetSerialisation(saveGameManager.tempGameBuffer);
		editorCurrentScenarioGame.gameData = new byte[saveGameManager.lastTempGameBufferLength];
		Buffer.BlockCopy(saveGameManager.tempGameBuffer, 0, editorCurrentScenarioGame.gameData, 0, saveGameManager.lastTempGameBufferLength);
		// The filename also becomes the scenario id.
		editorCurrentScenarioGame.filename = editorCurrentScenarioGame.scenarioData.scenarioId = filename;
		ResourceSingleton<ScenarioManager>.Instance.WriteSave(editorCurrentScenarioGame);
	}

	/// <summary>
	/// The scenario list's play button: loads the file's game data and plays it as a sandbox (a menu start).
	/// </summary>
	public static IEnumerator PlayScenarioFileCo(ScenarioFile scenarioFile, SandboxGameSettings sandboxGameSettings)
	{
		// PlaySandbox's scenario path decodes tempGameBuffer, so gameData is copied there first;
		// it runs with no extra mods and not as a test.
		ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
		Buffer.BlockCopy(scenarioGame.gameData, 0, ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer, 0, scenarioGame.gameData.Length);
		yield return CoreManager.instance.PlaySandbox(scenarioGame, sandboxGameSettings, scenarioGame.workshopPublishedFileId, new List<string>(), false);
	}

	#endregion

	#region Save and load

	/// <summary>
	/// Reads what Serialise writes. Editor saves end after the terrain; a replay stops after the
	/// commands, since it rebuilds the rest.
	/// </summary>
	public void Deserialise(byte[] buffer)
	{
		// Fields are read in a fixed order, each call returning the next offset. Reading a field
		// out of order shifts every field after it. The header up to the terrain buffer is read
		// for every caller.
		int offset = settings.Deserialise(buffer, 0);
		offset = DataEncoder.DecodeObj(out creationCodex, buffer, offset);
		offset = DataEncoder.Decode(out creationBundleVersion, buffer, offset);
		offset = DataEncoder.Decode(out scenarioBundleVersion, buffer, offset);
		offset = DataEncoder.Decode(out wasInitiatedAsAI, buffer, offset);
		offset = DataEncoder.Decode(out isMarketEnabled, buffer, offset);
		offset = DataEncoder.Decode(out isTerritoryEnabled, buffer, offset);
		offset = DataEncoder.Decode(out isFogOfWar, buffer, offset);
		offset = DataEncoder.Decode(out isSandbox, buffer, offset);
		offset = DataEncoder.DecodeObj(out sandboxGameSettings, buffer, offset);
		offset = DataEncoder.DecodeObj(out mapGenerationSettings, buffer, offset);
		offset = DataEncoder.DecodeObj(out multiplayerGameSettings, buffer, offset);
		offset = DataEncoder.Decode(out scenarioTerrainDataBuffer, buffer, offset);
		// An editor save (a scenario's game data, started anew outside a replay) ends with its terrain.
		if (mode == Mode.MAP_EDITOR || (startMode == StartMode.CREATE && playbackMode != PlaybackMode.REPLAY))
			return;
		// The command list is read for loads and replays, and each command then resolves its own
		// references.
		offset = DataEncoder.DecodeExtList(out processedUserCommands, buffer, offset);
		foreach (UserCommand userCommand in processedUserCommands)
			userCommand.OnPostDeserialise();
		// Replays stop here; ReplaySaveGameCo builds the players, floor and entities itself.
		if (playbackMode == PlaybackMode.REPLAY)
			return;
		// From here on comes the full saved world: players, floor, per-kind entity lists, groups,
		// timers, counters and flags.
		offset = DataEncoder.DecodeObj(out playerManager, buffer, offset);
		floorData = new FloorData();
		offset = floorData.Deserialise(buffer, offset);
		offset = DataEncoder.DecodeExtList(out animals, buffer, offset);
		offset = DataEncoder.DecodeExtList(out boats, buffer, offset);
		offset = DataEncoder.DecodeExtList(out bridges, buffer, offset);
		offset = DataEncoder.DecodeExtList(out allLoadedBuildings, buffer, offset);
		offset = DataEncoder.DecodeExtList(out unownedBuildings, buffer, offset);
		offset = DataEncoder.DecodeExtList(out unownedStructures, buffer, offset);
		offset = DataEncoder.DecodeExtList(out cliffs, buffer, offset);
		offset = DataEncoder.DecodeExtList(out waterContents, buffer, offset);
		offset = DataEncoder.DecodeList(out waterContentGroups, buffer, offset);
		offset = DataEncoder.DecodeExtList(out flags, buffer, offset);
		offset = DataEncoder.DecodeExtList(out floras, buffer, offset);
		offset = DataEncoder.DecodeExtList(out ices, buffer, offset);
		offset = DataEncoder.DecodeExtList(out allLoadedItems, buffer, offset);
		offset = DataEncoder.DecodeExtList(out naturalResources, buffer, offset);
		offset = DataEncoder.DecodeList(out naturalResourceGroups, buffer, offset);
		offset = DataEncoder.DecodeExtList(out projectiles, buffer, offset);
		offset = DataEncoder.DecodeExtList(out landRoutes, buffer, offset);
		offset = DataEncoder.DecodeExtList(out roadBridges, buffer, offset);
		offset = DataEncoder.DecodeExtList(out roadBridgeSegments, buffer, offset);
		offset = DataEncoder.DecodeExtList(out structures, buffer, offset);
		offset = DataEncoder.DecodeExtList(out tracks, buffer, offset);
		offset = DataEncoder.DecodeExtList(out trains, buffer, offset);
		offset = DataEncoder.DecodeExtList(out trainEngines, buffer, offset);
		offset = DataEncoder.DecodeExtList(out trainHoppers, buffer, offset);
		offset = DataEncoder.DecodeExtList(out tunnels, buffer, offset);
		offset = DataEncoder.DecodeExtList(out tunnelSegments, buffer, offset);
		offset = DataEncoder.DecodeExtList(out allLoadedUnits, buffer, offset);
		offset = DataEncoder.DecodeList(out trackTiles, buffer, offset);
		offset = DataEncoder.DecodeList(out allLoadedUnitDemands, buffer, offset);
		offset = DataEncoder.DecodeIntListDict(out buildingActiveNeedsTimestamps, buffer, offset);
		offset = DataEncoder.DecodeIntListDict(out playerActionTimestampDict, buffer, offset);
		offset = DataEncoder.Decode(out gameTick, buffer, offset);
		// currentEntityUId is restored so new entities continue after the saved ones.
		offset = DataEncoder.Decode(out currentEntityUId, buffer, offset);
		offset = DataEncoder.Decode(out currentUserCommandUId, buffer, offset);
		offset = environmentVariables.Deserialise(buffer, offset);
		offset = DataEncoder.DecodeObj(out victoryData, buffer, offset);
		offset = DataEncoder.DecodeObj(out marketData, buffer, offset);
		offset = DataEncoder.DecodeObj(out tutorialManager2, buffer, offset);
		offset = DataEncoder.Decode(out designMode, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppDirtyEntitiesUIds, buffer, offset);
		offset = DataEncoder.Decode(out minFixedRoadLength, buffer, offset);
		offset = DataEncoder.Decode(out maxFixedRoadLength, buffer, offset);
		offset = DataEncoder.DecodeIntListDict(out entityActionTimestampDict, buffer, offset);
		offset = DataEncoder.Decode(out customLogs, buffer, offset);
		offset = DataEncoder.Decode(out currentTransportConnectionUIdCounter, buffer, offset);
		offset = DataEncoder.Decode(out isFreeConstruction, buffer, offset);
		offset = DataEncoder.Decode(out isFreeLandRoutes, buffer, offset);
		offset = DataEncoder.Decode(out publishedFileId, buffer, offset);
		offset = DataEncoder.Decode(out isSpacePortsUnlimited, buffer, offset);
		offset = DataEncoder.Decode(out isMonumentUnlimited, buffer, offset);
		offset = DataEncoder.Decode(out isElevatedRailUnrestricted, buffer, offset);
		offset = DataEncoder.Decode(out hasShownChallengeCompleteScreen, buffer, offset);
		offset = DataEncoder.Decode(out isChallengeEnabled, buffer, offset);
		offset = DataEncoder.Decode(out isFreeResourceCreation, buffer, offset);
		offset = DataEncoder.Decode(out activeFrontierId, buffer, offset);
		offset = DataEncoder.Decode(out isFrontierValid, buffer, offset);
		offset = DataEncoder.Decode(out frontierScoreMode, buffer, offset);
		// The activeModIds read here replace the list the codex was built from.
		offset = DataEncoder.Decode(out activeModIds, buffer, offset);
		offset = DataEncoder.DecodeList(out activeModInstances, buffer, offset);
		offset = DataEncoder.Decode(out gameTickLimit, buffer, offset);
		offset = DataEncoder.Decode(out networkMode, buffer, offset);
	}

	/// <summary>
	/// The entities with these uids, in order, skipping any that are gone.
	/// </summary>
	public List<T> GetEntitiesByUIds<T>(int[] uids) where T : Entity
	{
		List<T> result = new List<T>();
		foreach (int uid in uids)
		{
			// Entities of the wrong type are skipped too, because GetEntityByUId returns null for
			// them.
			T entity = GetEntityByUId<T>(uid);
			if (entity != null)
				result.Add(entity);
		}
		return result;
	}

	/// <summary>
	/// Rebuilds a saved game from the buffer (the floor and entities come from it, not from the map
	/// settings), links it and carries on from the saved tick. isReplay: the load is itself being
	/// replayed, so it is not recorded again.
	/// </summary>
	public IEnumerator LoadSaveGameCo(SaveGame saveGame, bool isReplay, MultiplayerGameSettings multiplayerGameSettings)
	{
		Debug.Log("LoadSaveGameCo() - bundleVersion:" + saveGame.bundleVersion + ", isReplay:" + isReplay);
		// startMode LOAD makes Deserialise read past the header; it reads the full world unless
		// playbackMode is REPLAY.
		startMode = StartMode.LOAD;
		scenarioData = saveGame.scenarioData;
		CoreManager.instance.currentDeserialiseBundleVersion = SaveGameManager.currentDeserialiseBundleVersion = currentBundleVersion = saveGame.bundleVersion;
		// Mod ids come from the save's mod instances, so the codex is built to match them before
		// decoding.
		activeModIds = saveGame.activeModInstances.ConvertAll(_mod => _mod.id);
		GenerateLatestCodex(true);
		Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer);
		// The saved road lengths go into the codex, the opposite way from the create paths, which
		// copy CoreManager's defaults.
		codex.globalInfo.minFixedRoadLength = minFixedRoadLength;
		codex.globalInfo.maxFixedRoadLength = maxFixedRoadLength;
		if (multiplayerGameSettings != null)
			this.multiplayerGameSettings = multiplayerGameSettings;
		// networkMode follows the settings argument and replaces the decoded value.
		networkMode = multiplayerGameSettings != null ? NetworkMode.NETWORKED : NetworkMode.SINGLE_PLAYER;
		OnPostDeserialise();
		environmentVariables.Apply();
		// Switched to the build's version only after OnPostDeserialise has linked everything.
		currentBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		if (!isReplay)
			RecordUserCommand(new LoadGameUserCommand(), Player.me);
		// A networked game is started by GameNetworkManager once every peer is set up.
		if (multiplayerGameSettings == null)
			OnStartGame();
		yield break;
	}

	#endregion

	#region Placement

	/// <summary>
	/// Default requirements added to building base offsets that list no terrain
	/// requirement: the layer must be LAND, and must not be of the Mud terrain category (an
	/// IsTerrainCategory requirement with amount 0 means "not this category").
	/// </summary>
	public Requirement defaultBuildingLandReq = new Requirement() { type = Requirement.Type.Terrain_Type, targetId = (int)FloorTileLayer.Type.LAND };
	public Requirement defaultBuildingIsNotMudReq = new Requirement() { type = Requirement.Type.IsTerrainCategory, targetId = (int)TerrainCategory.Mud, amount = 0 };

	public BuildingInfo tempBuildingInfo;
	public FloorTileLayer tempLayer;
	public List<FloorTileLayer> tempLayers = new List<FloorTileLayer>();
	public HashSet<FloorIntVector2> tempCoordHash = new HashSet<FloorIntVector2>();
	public List<Requirement> tempRequirements = new List<Requirement>();
	public List<Requirement> tempTerrainRequirements = new List<Requirement>();
	/// <summary>
	/// Occupier uid → number of checked tiles it occupies.
	/// </summary>
	public Dictionary<int, int> tempOccupierUIdCountDict = new Dictionary<int, int>();
	/// <summary>
	/// The corner indices a sculpt moves.
	/// </summary>
	public List<int> sculptingCorners = new List<int>();
	/// <summary>
	/// Set when a land route was drawn onto an existing road, splitting it with a new flag.
	/// </summary>
	public bool hasSplitPath;

	/// <summary>
	/// Adjusts the heights of the layers so a land route can run over them; false when it cannot.
	/// </summary>
	public bool AutoAdjustLayersForLandRoute(Player player, List<FloorTileLayer> layers)
	{
		// Each unjoined step gets the shared edge of the later land layer moved to the earlier
		// one's heights (the other way round when the later one holds a building).
		List<LayerAdjustment> adjustments = new List<LayerAdjustment>();
		// Only the first layer of each pair is held fixed while its shared corners are set.
		List<FloorTileLayer> fixedLayers = new List<FloorTileLayer>();
		for (int i = 0; i + 1 < layers.Count; i++)
		{
			FloorTileLayer from = layers[i], to = layers[i + 1];
			// Layers that are already joined need no adjustment.
			if (from.HasNeighbour(to))
			{
				continue;
			}
			// Any pair that is not two side-by-side LAND layers fails the whole route at once.
			if (from.type != FloorTileLayer.Type.LAND || to.type != FloorTileLayer.Type.LAND || !FloorIntVector2.GetDirections().Contains(to.coord - from.coord))
			{
				return false;
			}
			// Swapping makes the building's layer the source of the heights, so it is held fixed
			// rather than moved.
			if (to.occupier is Building)
			{
				(from, to) = (to, from);
			}
			fixedLayers.Clear();
			fixedLayers.Add(from);
			for (int c = 0; c < 4; c++)
			{
				FloorIntVector2 vertex = FloorData.GetCornerVertex(from.coord, c);
				// A corner already moved by an earlier pair uses its pending height, so chained
				// steps build on one another.
				LayerAdjustment fromAdjustment = adjustments.Find(_adj => _adj.layer == from);
				int height = fromAdjustment != null ? fromAdjustment.cornerHeights[c] : from.upperHeightData[c];
				bool isShared = false;
				// Only corners shared by both layers are moved: two for tiles sharing an edge, one
				// for tiles meeting at a corner.
				for (int t = 0; t < 4; t++)
				{
					isShared |= FloorData.GetCornerVertex(to.coord, t) == vertex;
				}
				if (isShared && !floorData.AddVertexAdjustment(player, vertex, height, adjustments, fixedLayers))
				{
					return false;
				}
			}
		}
		// Adjustments are applied only after every adjusted layer passes the slope check against
		// FloorData.maxPathSlope.
		foreach (FloorTileLayer layer in layers)
		{
			LayerAdjustment adjustment = adjustments.Find(_adj => _adj.layer == layer);
			if (adjustment != null && FloorData.GetSlope(adjustment.cornerHeights) > FloorData.maxPathSlope)
			{
				return false;
			}
		}
		foreach (LayerAdjustment adjustment in adjustments)
		{
			adjustment.ApplyAdjustment(false);
		}
		return true;
	}

	/// <summary>
	/// A utility marker stands on dry land that nothing but a utility occupies.
	/// </summary>
	public bool IsValidUtilityPosition(UtilityID utilityTypeId, FloorTileLayer mainFloorTileLayer, FloorIntVector2 rotation, ref ValidityResult validityResult)
	{
		// Reset first, so a failing check reports only its own reason.
		validityResult.Reset();
		if (mainFloorTileLayer == null)
		{
			validityResult.type = ValidityResultType.Off_Map;
			return false;
		}
		if (mainFloorTileLayer.IsBelowWater())
		{
			validityResult.type = ValidityResultType.Below_Water;
			return false;
		}
		// Another utility on the layer does not block placement; any other occupier does, and its
		// coord and uid are reported.
		if (mainFloorTileLayer.occupier != null && mainFloorTileLayer.occupier.type != EntityInfo.Type.UTILITY)
		{
			validityResult.type = ValidityResultType.Tile_Occupied;
			validityResult.coord = mainFloorTileLayer.coord;
			validityResult.entityUId = mainFloorTileLayer.occupier.uid;
			return false;
		}
		return true;
	}

	#endregion
}
