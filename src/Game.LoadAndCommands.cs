/*
 * Rebuilds runtime lookups after a save is deserialised, drives the user-command pipeline for
 * local, networked and replay play, and creates or destroys water contents, flags, animals and
 * boats. OnPostDeserialise registers each loaded entity list in entityDict by uid before running
 * the entities' own hooks in fixed phases with playerManager. RecordUserCommand either runs a
 * command at once through RegisterUserCommand and ProcessUserCommand, or hands it to the network
 * manager. QueueMultiplayerUserCommand files networked commands by tick, while
 * mpFutureUserCommandTimestampDict and mpNextFutureUserCommandTick track the earliest pending
 * remote tick. Create methods append to a list and Destroy methods remove and call
 * OnEntityDestroyed.
 */
using System;
using System.Collections.Generic;
using MiroRix.Network;
using UnityEngine;

#pragma warning disable 1591

public partial class Game
{
    /// <summary>
    /// Runs once after the entity lists are filled from the save. The phases run in this order:
    /// playerManager.OnPrePostDeserialise, uid registration, floor data, OnPostDeserialise0, the
    /// per-entity hooks, playerManager.OnPostDeserialise, then OnPostDeserialise2 and timestamp
    /// relinking. Every hook runs after all registration, so a hook sees entityDict complete.
    /// </summary>
    private void OnPostDeserialise()
    {
        Debug.Log("OnPostDeserialise");

        // Applies a tick limit of 201600 only for the frontier_202301 frontier when no limit is
        // set yet (int.MaxValue). A save already past it, e.g. gameTick 250000, is put back to
        // int.MaxValue, so it has no limit at all.
        if (activeFrontierId.Equals("frontier_202301") && gameTickLimit == int.MaxValue)
        {
            gameTickLimit = 201600;

            if (gameTick > gameTickLimit)
            {
                gameTickLimit = int.MaxValue;
            }
        }

        // Filled in map editor mode only. Removal waits until every natural resource has run its
        // hook.
        List<NaturalResource> naturalResourcesToRemove = new List<NaturalResource>();

        playerManager.OnPrePostDeserialise();

        // Registration by uid. Dictionary.Add throws ArgumentException on a uid that is already
        // present, so uids must be unique across the lists that use Add. The loops that assign
        // through the indexer instead overwrite any earlier entry with the same uid.
        for (int i = 0, iLen = flags.Count; i < iLen; i++)
        {
            var flag = flags[i];
            entityDict.Add(flag.uid, flag);
        }

        for (int i = 0, iLen = boats.Count; i < iLen; i++)
        {
            var boat = boats[i];
            entityDict.Add(boat.uid, boat);
        }

        for (int i = 0, iLen = trainEngines.Count; i < iLen; i++)
        {
            var train = trainEngines[i];
            entityDict.Add(train.uid, train);
        }

        for (int i = 0, iLen = trainHoppers.Count; i < iLen; i++)
        {
            var train = trainHoppers[i];
            entityDict.Add(train.uid, train);
        }

        // Indexer assignment: a building whose uid is already registered replaces that entry
        // rather than throwing.
        for (int i = 0, iLen = allLoadedBuildings.Count; i < iLen; i++)
        {
            var building = allLoadedBuildings[i];
            entityDict[building.uid] = building;
        }

        for (int i = 0, iLen = structures.Count; i < iLen; i++)
        {
            var structure = structures[i];
            entityDict.Add(structure.uid, structure);
        }

        for (int i = 0, iLen = roadBridges.Count; i < iLen; i++)
        {
            var roadBridge = roadBridges[i];
            entityDict.Add(roadBridge.uid, roadBridge);
        }
        for (int i = 0, iLen = roadBridgeSegments.Count; i < iLen; i++)
        {
            var roadBridgeSegment = roadBridgeSegments[i];
            entityDict.Add(roadBridgeSegment.uid, roadBridgeSegment);
        }

        for (int i = 0, iLen = allLoadedUnits.Count; i < iLen; i++)
        {
            var unit = allLoadedUnits[i];
            entityDict.Add(unit.uid, unit);
        }

        for (int i = 0, iLen = animals.Count; i < iLen; i++)
        {
            var animal = animals[i];
            entityDict.Add(animal.uid, animal);
        }

        for (int i = 0, iLen = tracks.Count; i < iLen; i++)
        {
            var track = tracks[i];
            entityDict[track.uid] = track;
        }

        for (int i = 0, iLen = trains.Count; i < iLen; i++)
        {
            var train = trains[i];
            entityDict.Add(train.uid, train);
        }
        
        // Besides registration, floras are grouped by typeId in floraDict. Mine-type floras are
        // also kept in mountainNaturalResourceMines.
        for (int i = 0, iLen = floras.Count; i < iLen; i++)
        {
            var flora = floras[i];
            entityDict.Add(flora.uid, flora);

            if (flora.typeId == FloraID.MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A)
            {
                mountainNaturalResourceMines.Add(flora as MountainNaturalResourceMine);
            }


			// The list for a type is created the first time that type appears, so three floras of
			// one type end up in a single list of three.
			if (!floraDict.TryGetValue(flora.typeId, out List<Flora> typedList))
			{
				typedList = floraDict[flora.typeId] = new List<Flora>();
			}

			typedList.Add(flora);
		}
        
        for (int i = 0, iLen = waterContents.Count; i < iLen; i++)
        {
            var waterContent = waterContents[i];
            entityDict.Add(waterContent.uid, waterContent);
        }

        for (int i = 0, iLen = landRoutes.Count; i < iLen; i++)
        {
            var landRoute = landRoutes[i];
            entityDict.Add(landRoute.uid, landRoute);
        }
        
        for (int i = 0, iLen = allLoadedItems.Count; i < iLen; i++)
        {
            var item = allLoadedItems[i];
            entityDict.Add(item.uid, item);
        }
        
        for (int i = 0, iLen = naturalResources.Count; i < iLen; i++)
        {
            var naturalResource = naturalResources[i];
            entityDict.Add(naturalResource.uid, naturalResource);
        }

        for (int i = 0, iLen = cliffs.Count; i < iLen; i++)
        {
            var cliff = cliffs[i];
            entityDict.Add(cliff.uid, cliff);
        }
        
        for (int i = 0, iLen = ices.Count; i < iLen; i++)
        {
            var ice = ices[i];
            entityDict.Add(ice.uid, ice);
        }
        
        for (int i = 0, iLen = bridges.Count; i < iLen; i++)
        {
            var bridge = bridges[i];
            entityDict.Add(bridge.uid, bridge);
        }
        
        for (int i = 0, iLen = tunnels.Count; i < iLen; i++)
        {
            var tunnel = tunnels[i];
            entityDict.Add(tunnel.uid, tunnel);
        }
        
        for (int i = 0, iLen = tunnelSegments.Count; i < iLen; i++)
        {
            var tunnelSegment = tunnelSegments[i];
            entityDict.Add(tunnelSegment.uid, tunnelSegment);
        }

        // Unowned buildings, unowned structures and projectiles also use the indexer, so they
        // overwrite rather than throw on a repeated uid.
        for (int i = 0, iLen = unownedBuildings.Count; i < iLen; i++)
        {
            var building = unownedBuildings[i];
            entityDict[building.uid] = building;
        }

        for (int i = 0, iLen = unownedStructures.Count; i < iLen; i++)
        {
            var structure = unownedStructures[i];
            entityDict[structure.uid] = structure;
        }

        for (int i = 0, iLen = projectiles.Count; i < iLen; i++)
        {
            var projectile = projectiles[i];
            entityDict[projectile.uid] = projectile;
        }

        for (int i = 0, iLen = utilities.Count; i < iLen; i++)
        {
            var utility = utilities[i];
            entityDict.Add(utility.uid, utility);
        }

        // Floor data is restored after all entities are registered. Then each loaded tile runs its
        // own hook, and in the map editor each tile also gets the map-editor owner.
        floorData.OnPostDeserialise();

        for (int i = 0, iLen = floorData.loadedFloorTiles.Count; i < iLen; i++)
        {
            floorData.loadedFloorTiles[i].OnPostDeserialise();

            if (mode == Mode.MAP_EDITOR)
            {
                floorData.loadedFloorTiles[i].SetMapEditorOwner();
            }
        }

        // loadedFloorTiles is only needed for this pass and is emptied here.
        floorData.loadedFloorTiles.Clear();

        // First phase: the player manager, then each building's OnPostDeserialise0, all before any
        // other entity hook.
        playerManager.OnPostDeserialise0();

        for (int i = 0, iLen = allLoadedBuildings.Count; i < iLen; i++)
        {
            allLoadedBuildings[i].OnPostDeserialise0();
        }

        for (int i = 0, iLen = boats.Count; i < iLen; i++)
        {
            boats[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = tracks.Count; i < iLen; i++)
        {
            tracks[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = trains.Count; i < iLen; i++)
        {
            trains[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = trainEngines.Count; i < iLen; i++)
        {
            trainEngines[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = trainHoppers.Count; i < iLen; i++)
        {
            trainHoppers[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = allLoadedBuildings.Count; i < iLen; i++)
        {
            allLoadedBuildings[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = structures.Count; i < iLen; i++)
        {
            structures[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = flags.Count; i < iLen; i++)
        {
            flags[i].OnPostDeserialise();
        }
        
        for (int i = 0, iLen = landRoutes.Count; i < iLen; i++)
        {
            landRoutes[i].OnPostDeserialise();
        }
        

        for (int i = 0, iLen = trackTiles.Count; i < iLen; i++)
        {
            trackTiles[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = allLoadedUnits.Count; i < iLen; i++)
        {
            allLoadedUnits[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = animals.Count; i < iLen; i++)
        {
            animals[i].OnPostDeserialise();
        }

        // Items whose typeId is _NONE after their hook are collected and destroyed only once every
        // item has run its hook.
        List<Item> itemsToDestroy = new List<Item>();

        for (int i = 0, iLen = allLoadedItems.Count; i < iLen; i++)
        {
            allLoadedItems[i].OnPostDeserialise();

            if (allLoadedItems[i].typeId == ItemID._NONE)
            {
                itemsToDestroy.Add(allLoadedItems[i]);
            }
        }

        foreach (var itemToDestroy in itemsToDestroy)
        {
            DestroyItem(itemToDestroy.ownerData.owner, itemToDestroy, false);
        }

        for (int i = 0, iLen = naturalResources.Count; i < iLen; i++)
        {
            naturalResources[i].OnPostDeserialise();
        }

        // In the map editor, a natural resource that is not the occupier of its own main base
        // layer is queued for removal.
        for (int i = 0, iLen = naturalResources.Count; i < iLen; i++)
        {
            var naturalResource = naturalResources[i];
            if (mode == Mode.MAP_EDITOR && naturalResource.occupierData.mainBaseLayer.occupier != naturalResource)
            {
                naturalResourcesToRemove.Add(naturalResource);
            }
        }

        // Walks the removal list from the end down to index 0.
        for (int i = naturalResourcesToRemove.Count; i-- > 0;)
        {
            instance.DestroyNaturalResource(naturalResourcesToRemove[i]);
        }

        // Groups are indexed by id through the indexer, so a repeated id keeps the group that
        // comes last in the list.
        for (int i = 0, iLen = naturalResourceGroups.Count; i < iLen; i++)
        {
            naturalResourceGroups[i].OnPostDeserialise();
            naturalResourceGroupDict[naturalResourceGroups[i].id] = naturalResourceGroups[i];
        }

        for (int i = 0, iLen = ices.Count; i < iLen; i++)
        {
            ices[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = cliffs.Count; i < iLen; i++)
        {
            cliffs[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = bridges.Count; i < iLen; i++)
        {
            bridges[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = roadBridges.Count; i < iLen; i++)
        {
            roadBridges[i].OnPostDeserialise();
        }
        for (int i = 0, iLen = roadBridgeSegments.Count; i < iLen; i++)
        {
            roadBridgeSegments[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = tunnels.Count; i < iLen; i++)
        {
            tunnels[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = tunnelSegments.Count; i < iLen; i++)
        {
            tunnelSegments[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = unownedBuildings.Count; i < iLen; i++)
        {
            unownedBuildings[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = unownedStructures.Count; i < iLen; i++)
        {
            unownedStructures[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = waterContents.Count; i < iLen; i++)
        {
            waterContents[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = waterContentGroups.Count; i < iLen; i++)
        {
            waterContentGroups[i].OnPostDeserialise();
            waterContentGroupDict[waterContentGroups[i].id] = waterContentGroups[i];
        }

        for (int i = 0, iLen = floras.Count; i < iLen; i++)
        {
            floras[i].OnPostDeserialise();
        }

        for (int i = 0, iLen = projectiles.Count; i < iLen; i++)
        {
            projectiles[i].OnPostDeserialise();
        }

        // Only demands with a sourcing entity are relinked. The demand is added to its player,
        // also to its building when the source is a building, and marked again at its saved
        // checkTick. Demands with a null sourcing entity only run their hook.
        for (int i = 0, iLen = allLoadedUnitDemands.Count; i < iLen; i++)
        {
            var unitDemand = allLoadedUnitDemands[i];
            unitDemand.OnPostDeserialise();

            if (unitDemand.sourcingEntity != null)
            {
                unitDemand.player.AddUnitDemand(unitDemand);

                if (unitDemand.sourcingEntity.type == EntityInfo.Type.BUILDING)
                {
                    (unitDemand.sourcingEntity as Building).AddUnitDemand(unitDemand);
                }

                MarkUnitDemand(unitDemand, unitDemand.checkTick);
            }
        }

        // Relinks each saved timestamp into its building's active need entry. The entry is keyed
        // by item type when itemTypeId is set, and by category otherwise. The indexer throws
        // KeyNotFoundException if the building has no entry for that key.
        foreach (KeyValuePair<int, List<BuildingActiveNeedTimestamp>> kvp in buildingActiveNeedsTimestamps)
        {
            for (int i = 0, iLen = kvp.Value.Count; i < iLen; i++)
            {
                kvp.Value[i].OnPostDeserialise();

                if (kvp.Value[i].itemTypeId != ItemID._NONE)
                {
                    kvp.Value[i].building.activeNeedsData.activeNeedItemDict[kvp.Value[i].itemTypeId].timestamp = kvp.Value[i];
                }
                else
                {
                    kvp.Value[i].building.activeNeedsData.activeNeedCategoryDict[kvp.Value[i].category].timestamp = kvp.Value[i];
                }
            }
        }

        // The player manager finishes after the entity hooks. Buildings and trains then run a
        // second pass.
        playerManager.OnPostDeserialise();

        for (int i = 0, iLen = allLoadedBuildings.Count; i < iLen; i++)
        {
            allLoadedBuildings[i].OnPostDeserialise2();
        }

        for (int i = 0, iLen = trains.Count; i < iLen; i++)
        {
            trains[i].OnPostDeserialise2();
        }

        // Player action timestamps are restored before playerManager.OnTempFixTimestamps runs, and
        // entity action timestamps after it.
        foreach (KeyValuePair<int, List<PlayerActionTimestamp>> kvp in playerActionTimestampDict)
        {
            for (int i = 0, iLen = kvp.Value.Count; i < iLen; i++)
            {
                kvp.Value[i].OnPostDeserialise();
            }
        }

        playerManager.OnTempFixTimestamps();

        foreach (KeyValuePair<int, List<EntityActionTimestamp>> kvp in entityActionTimestampDict)
        {
            for (int i = 0, iLen = kvp.Value.Count; i < iLen; i++)
            {
                kvp.Value[i].OnPostDeserialise();
            }
        }

        // Saved dirty uids are resolved to entities and appended to dirtyEntities in saved order.
        // A uid that resolves to null is logged and skipped.
        for (int i = 0, iLen = ppDirtyEntitiesUIds.Length; i < iLen; i++)
        {
            var dirtyEntity = this.GetEntityByUId<Entity>(ppDirtyEntitiesUIds[i]);
            if (dirtyEntity != null)
            {
                dirtyEntities.AddLast(dirtyEntity);
            }
            else
            {
                Debug.LogError("NULL DIRTY ENTITY - uid:" + ppDirtyEntitiesUIds[i]);
            }
        }


        // Optional subsystems are restored only when present. The tutorial call reads
        // scenarioData.scenarioId, so scenarioData must be non-null whenever tutorialManager2 is.
        if (editorCurrentScenarioGame != null)
        {
            editorCurrentScenarioGame.scenarioData.OnPostDeserialise();
        }

        if (scenarioTerrainData != null)
        {
            scenarioTerrainData.OnPostDeserialise();
        }

        if (victoryData != null)
        {
            victoryData.OnPostDeserialise();
        }

        if (tutorialManager2 != null)
        {
            tutorialManager2.OnPostDeserialise(scenarioData.scenarioId);
        }

        // Logs the processed command list on load in every build type except InternalRelease.
        if (ResourceSingleton<ProjectRomeSettings>.Instance.buildType != ProjectRomeSettings.BuildType.InternalRelease)
        {
            Debug.LogFormat("#LOAD# ----processedUserCommands: {0}", processedUserCommands.PrintList());
        }

        // Runestones of both sizes clear entities that overlap them. The foreach casts each Flora
        // to Runestone and throws InvalidCastException for any listed flora that is not one.
        if (TryGetFlorasById(FloraID.Small_Runestone, out List<Flora> runeStones))
        {
            foreach (Runestone runeStone in runeStones)
            {
                runeStone.ClearOverlappingEntities();
            }
        }


        if (TryGetFlorasById(FloraID.Large_Runestone, out List<Flora> largeRunestones))
        {
            foreach (Runestone runestone in largeRunestones)
            {
                runestone.ClearOverlappingEntities();
            }
        }


        // Forces a full garbage collection at the end of loading.
        GC.Collect();
    }

    /// <summary>
    /// In networked mode, the current vSyncCount is saved into CoreManager.prevVSyncCount and vsync
    /// is turned off. Otherwise -1 is stored, a value no vSyncCount setting takes.
    /// </summary>
    public void OnStartGame()
    {
        if (networkMode == NetworkMode.NETWORKED)
        {
            MiroRix.Network.GameNetworkManager.instance.OnStartGame();
            CoreManager.instance.prevVSyncCount = QualitySettings.vSyncCount;
            QualitySettings.vSyncCount = 0;
        }
        else
        {
            CoreManager.instance.prevVSyncCount = -1;
        }

        playerManager.OnStartGame();

        // The mismatch alert is shown only in single player, and only when a mismatch was
        // registered and the save's creationBundleVersion is at least 1464.
        if(hasRegisteredMismatch && creationBundleVersion >=1464 && networkMode == NetworkMode.SINGLE_PLAYER)
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams
            {
                message = "A small data mismatch has been detected between the save game and the loaded game. This won't affect the gameplay but if could affect replays.\n\n" +
                "Please generate a bug report and send it mirorix on Discord or at dev@mirorix.example - thanks!"
            });
        }
}

    /// <summary>
    /// Drops every queued command whose tick is after gameTick. Keys are collected first because a
    /// Dictionary cannot be changed during foreach. With gameTick 500 and keys 400, 600 and 900,
    /// the keys 600 and 900 are removed and 400 stays. The mode then returns to DEFAULT and
    /// listeners are notified.
    /// </summary>
    public void CancelReplay()
    {
        List<int> timestamps = new List<int>();

        foreach (KeyValuePair<int, List<UserCommand>> kvp in allUserCommandsTimestampDict)
        {
            if (kvp.Key > gameTick)
            {
                timestamps.Add(kvp.Key);
            }
        }

        for (int i = timestamps.Count; i-- > 0;)
        {
            allUserCommandsTimestampDict.Remove(timestamps[i]);
        }

        playbackMode = PlaybackMode.DEFAULT;
        OnPlaybackModeChanged();
    }

    /// <summary>
    /// The event is raised with the current mode, and raising is skipped when it has no
    /// subscribers.
    /// </summary>
    private void OnPlaybackModeChanged()
    {
        if (onPlaybackModeChanged != null)
            onPlaybackModeChanged(playbackMode);
    }

    public void SetReplayFollow(bool isOn)
    {
        isReplayFollow = isOn;
    }

    /// <summary>
    /// Pre-increments the shared counter, so each call hands out the next uid: a counter at 41
    /// gives uid 42.
    /// </summary>
    public void RegisterUserCommand(UserCommand userCommand)
    {
        currentUserCommandUId++;
        userCommand.uid = currentUserCommandUId;
    }

    /// <summary>
    /// Commands are dropped without effect when the player is not in NORMAL_PLAY or a replay is
    /// playing. The command is stamped with the current tick and the player's gameId.
    /// </summary>
    public void RecordUserCommand(UserCommand userCommand, Player player)
    {

        if (player != null && player.gameplayState != GameplayState.NORMAL_PLAY)
        {
            return;
        }

        if (playbackMode == PlaybackMode.REPLAY)
        {
             return;
        }

        userCommand.timestamp = gameTick;

        // A command with no player gets the fixed id 253.
        userCommand.playerId = player != null ? player.gameId : (byte)253;

        // Networked, connected and with more than one real player: the command is sent through the
        // network manager and is neither given a uid nor processed here. While paused it is
        // dropped. Only the local player's commands are prepared first.
        if (networkMode == NetworkMode.NETWORKED && GameNetworkManager.instance.IsConnected() && GameNetworkManager.instance.realPlayerCount > 1)
        {
            if (!CoreManager.instance.IsPaused())
            {
                if (player != null && player.IsMe())
                {
                    userCommand.Prepare();
                }

                GameNetworkManager.instance.RecordUserCommand(userCommand);
            }
        }
        else
        {
            // Otherwise the command gets a uid and runs immediately.
            RegisterUserCommand(userCommand);
            ProcessUserCommand(userCommand);
        }
    }

    public void RegisterTargetMultiplayerTick(int tick)
    {
        // Stores the tick limit that GetMPMaxTick returns.
        mpMaxTick = tick;
    }

    public void StartMultiplayerGame()
    {
        // Sets the initial limit to 60 times the game speed, e.g. speed 2 gives 120.
        mpMaxTick = 60 * CoreManager.instance.GetGameSpeed();
    }

    /// <summary>
    /// Records the tick at which a remote command will run, keyed by command uid. A repeated uid is
    /// logged and then overwritten. The earliest pending tick is lowered only when more than one
    /// real player is present: with next 300, registering tick 250 makes it 250.
    /// </summary>
    public void RegisterFutureMultiplayerUserCommand(int userCommandUId, int userCommandTick)
    {
        Debug.LogFormat("RegisterFutureMultiplayerUserCommand - mpFutureUserCommandTimestampDict: {0}", mpFutureUserCommandTimestampDict.Count);
        if (mpFutureUserCommandTimestampDict.ContainsKey(userCommandUId))
        {
            Debug.LogError("Warning, already had timestamp for: " + userCommandUId);
        }
        mpFutureUserCommandTimestampDict[userCommandUId] = userCommandTick;

        if (userCommandTick < mpNextFutureUserCommandTick)
        {
            if (GameNetworkManager.instance.realPlayerCount > 1)
            {
                mpNextFutureUserCommandTick = userCommandTick;
            }
        }

        Debug.LogFormat("userCommandTick: {0}, mpNextFutureUserCommandTick: {1}", userCommandTick, mpNextFutureUserCommandTick);
    }

    public int GetMPMaxTick()
    {
        return mpMaxTick;
    }

    public int GetMPNextFutureUserCommandTick()
    {
        return mpNextFutureUserCommandTick;
    }

    /// <summary>
    /// If the cancelled command held the earliest pending tick, the earliest tick goes back to
    /// int.MaxValue, the same value QueueMultiplayerUserCommand starts from when nothing is
    /// pending.
    /// </summary>
    public void CancelMultiplayerUserCommand(int userCommandUId)
    {
        if (mpFutureUserCommandTimestampDict.TryGetValue(userCommandUId, out int tick))
        {
            if (tick == mpNextFutureUserCommandTick)
            {
                mpNextFutureUserCommandTick = int.MaxValue;
            }

            mpFutureUserCommandTimestampDict.Remove(userCommandUId);
        }
    }

    /// <summary>
    /// Clears the command from the pending set. If it ran at or before the earliest pending tick,
    /// the minimum is recomputed over the remaining entries. Pending {a:300, b:450} with a queued
    /// makes it 450, and an empty set leaves int.MaxValue.
    /// </summary>
    public void QueueMultiplayerUserCommand(UserCommand userCommand)
    {
        mpFutureUserCommandTimestampDict.Remove(userCommand.uid);

        if (userCommand.timestamp <= mpNextFutureUserCommandTick )
        {

            mpNextFutureUserCommandTick = int.MaxValue;
            foreach (KeyValuePair<int, int> kvp in mpFutureUserCommandTimestampDict)
            {
                if (kvp.Value < mpNextFutureUserCommandTick)
                {
                    mpNextFutureUserCommandTick = kvp.Value;
                }
            }
        }

        // Commands are grouped by timestamp, and a list is created the first time a tick is used.
        if (allUserCommandsTimestampDict.TryGetValue(userCommand.timestamp, out List<UserCommand> userCommandList))
        {
            userCommandList.Add(userCommand);
        }
        else
        {
            allUserCommandsTimestampDict.Add(userCommand.timestamp, new List<UserCommand>() { userCommand });
        }
    }

    /// <summary>
    /// Runs one command and keeps the command histories. A command is added to
    /// processedUserCommands before Process runs and taken back out if Process returns false.
    /// Histories and replay handling apply only on success.
    /// </summary>
    private bool ProcessUserCommand(UserCommand userCommand)
    {
        // if multiplayer and host then it should have been prepared already and just needs the unprepare rendering stuff now
        if (networkMode == NetworkMode.NETWORKED && GameNetworkManager.instance.realPlayerCount > 1 && userCommand.playerId == Player.me.gameId)
        {
            userCommand.Unprepare();
        }

        processedUserCommands.Add(userCommand);

        if (userCommand.Process())
        {
            // LoadGameUserCommand is kept out of the since-load and autosave histories.
            if (userCommand is not LoadGameUserCommand)
            {
                sinceLastLoadProcessedUserCommands.Add(userCommand);

                // A pending clear of the autosave list is applied here, on the next successful
                // command, rather than when it was requested.
                if (doesNeedToClearAutosaveCommands)
                {
                    sinceLastAutoSaveProcessedUserCommands.Clear();
                    doesNeedToClearAutosaveCommands = false;
                }

                sinceLastAutoSaveProcessedUserCommands.Add(userCommand);

                // When a prune tick is set, entries older than it are removed from the
                // oldest-autosave list, walking backwards so RemoveAt does not shift unvisited
                // entries. Then the prune tick is reset to -1. With prune tick 1000, entries at
                // 900, 1000 and 1100 lose only 900.
                if (clearOldestAutoSaveCommandTick > -1)
                {
                    for (int i = sinceOldestAutoSaveProcessedUserCommands.Count; i-- > 0;)
                    {
                        if (sinceOldestAutoSaveProcessedUserCommands[i].timestamp < clearOldestAutoSaveCommandTick)
                        {
                            sinceOldestAutoSaveProcessedUserCommands.RemoveAt(i);
                        }
                    }

                    clearOldestAutoSaveCommandTick = -1;
                }

                sinceOldestAutoSaveProcessedUserCommands.Add(userCommand);
            }

            // During a replay the command also runs its replay step. With follow on, the camera
            // centres on the ground position of the command's focus layer, if it has one, using
            // 0.35f.
            if (playbackMode == PlaybackMode.REPLAY)
            {
                if (userCommand is LoadGameUserCommand)
                {
                    Debug.Log("#REPLAY# - userCommand:" + userCommand);
                }

                userCommand.ProcessReplay();

                if (isReplayFollow)
                {
                    FloorTileLayer focusLayer = userCommand.GetFocusLayer();

                    if (focusLayer != null)
                    {
                        var groundLocation = GameRender.instance.floorRender.GetGroundLocation(focusLayer);

                        CameraManager.instance.CentreOnFloorPosition(groundLocation, 0.35f);
                    }
                }
            }

            // Called after the histories and replay handling for every successful command.
            userCommand.OnProcessed();

            return true;
        }
        else
        {
            processedUserCommands.Remove(userCommand);

            Debug.LogFormat("ERROR: Command failed: {0}", userCommand);

            return false;
        }
    }

    public WaterContent CreateWaterContent(WaterContentID waterContentTypeId, FloorTileLayer floorTileLayer)
    {
        // Uses FloorIntVector2.DEFAULT_ROTATION.
        return CreateWaterContent(waterContentTypeId, floorTileLayer, FloorIntVector2.DEFAULT_ROTATION);
    }

    /// <summary>
    /// The water content covers the tiles given by its info's baseOffsets, relative to the target
    /// layer's coord. Offsets that land on no tile are skipped. For the rest, the top water layer
    /// is collected and refreshed with the FLOOR refresh type before OnCreation receives the full
    /// list.
    /// </summary>
    public WaterContent CreateWaterContent(WaterContentID waterContentTypeId, FloorTileLayer floorTileLayer, FloorIntVector2 rotation)
    {
        // Generate the water content from the basic creation code...
        WaterContent waterContent = CreateEntity<WaterContent>((byte)waterContentTypeId);

        FloorIntVector2 coord = floorTileLayer.coord;
        List<FloorTileLayer> waterTileLayers = new List<FloorTileLayer>();

        // Get all the tile layers from the water content offsets list.
        WaterContentInfo info = waterContent.GetInfo<WaterContentInfo>();
        for (int i = 0, iLen = info.baseOffsets.Count; i < iLen; i++)
        {
            FloorIntVector2 offset = info.baseOffsets[i].coord;
            FloorTile otherTile = floorData.GetFloorTile(coord + offset);
            if (otherTile != null)
            {
                FloorTileLayer otherUpperLayer = otherTile.GetTopWaterLayer();
                waterTileLayers.Add(otherUpperLayer);
                otherUpperLayer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR);
            }
        }

        waterContent.OnCreation(floorTileLayer, waterTileLayers, rotation);

        waterContents.Add(waterContent);

        return waterContent;
    }

    /// <summary>
    /// Removes it from the list and then runs the shared destruction handling.
    /// </summary>
    public void DestroyWaterContent(WaterContent waterContent)
    {
        waterContents.Remove(waterContent);
        OnEntityDestroyed(waterContent);
    }

    public int GetFishCount()
    {
        // Returns the number of water content entities.
        return waterContents.Count;
    }

    public List<WaterContent> GetAllWaterContents()
    {
        // Returns the live list itself, so changes made by callers change game state.
        return waterContents;
    }

    /// <summary>
    /// A flag is created only when the layer has none. The return value reads floorTileLayer.flag,
    /// so an existing flag is handed back unchanged. Dummy flags come from CreateDummyEntity in
    /// PLACEHOLDER state and are still added to flags.
    /// </summary>
    public Flag CreateFlag(FloorTileLayer floorTileLayer, Player player, bool isDummy = false)
    {
        if (floorTileLayer.flag == null)
        {
            Flag flag = null;

            if (isDummy)
            {
                flag = CreateDummyEntity<Flag>(0);
                flag.state = Flag.State.PLACEHOLDER;
            }
            else
            {
                flag = CreateEntity<Flag>(0);
            }

            flag.OnCreation(player, floorTileLayer);

            flags.Add(flag);
        }

        return floorTileLayer.flag;
    }

    public bool DestroyFlag(Flag flag)
    {
        flags.Remove(flag);

        OnEntityDestroyed(flag);

        // Always returns true.
        return true;
    }

    /// <summary>
    /// Checks run in order, and the first failure returns. An existing flag on the layer counts as
    /// valid, so the caller can reuse it. Any other occupier, a prepared occupier or too little
    /// height leeway fails without setting validityResult.type, so the caller sees whatever type it
    /// held before.
    /// </summary>
    public bool IsValidFlagPosition(Player player, FloorTileLayer floorTileLayer, ref ValidityResult validityResult)
    {
        if (floorTileLayer.parentTile.owner != player)
        {
            validityResult.type = ValidityResultType.Outside_Territory;
            return false;
        }

        if (floorTileLayer.IsOccupied())
        {
            if (floorTileLayer.occupier.type == EntityInfo.Type.FLAG)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        if (floorTileLayer.IsPreparedOccupied())
        {
            return false;
        }

        if (floorTileLayer.type != FloorTileLayer.Type.LAND && floorTileLayer.type != FloorTileLayer.Type.ROAD_BRIDGE)
        {
            validityResult.type = ValidityResultType.Incorrect_Land_Type;
            return false;
        }

        if (floorTileLayer.upperHeightLeeway < FloorData.unitHeightLeewayNeeded)
        {
            return false;
        }

        if (floorTileLayer.IsBelowWater())
        {
            validityResult.type = ValidityResultType.Below_Water;
            return false;
        }

        if (floorTileLayer.maxSlope > FloorData.maxPathSlope)
        {
            validityResult.type = ValidityResultType.Too_Steep;
            return false;
        }

        if (floorTileLayer.occupier != null && floorTileLayer.occupier.type != EntityInfo.Type.FLAG)
        {
            validityResult.type = ValidityResultType.Tile_Occupied;
            validityResult.coord = floorTileLayer.coord;
            validityResult.entityUId = floorTileLayer.occupier.uid;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates the animal entity, links it to its owner building, parent structure and layer, then
    /// registers it in animals.
    /// </summary>
    public Animal CreateAnimal(AnimalID animalId, FloorTileLayer layer, Building ownerBuilding, Structure parentStructure)
    {
        Animal animal = CreateEntity<Animal>((byte)animalId);

        animal.OnCustomCreation(ownerBuilding, parentStructure, layer);

        animals.Add(animal);

        return animal;
    }

    public void DestroyAnimal(Animal animal)
    {
        animals.Remove(animal);

        OnEntityDestroyed(animal);
    }

    /// <summary>
    /// Creates a Lugger at the port's main base layer with the port's rotation and owner. A carrier
    /// unit is parented to it as a worker, then the boat heads to the port and docks. The cast
    /// throws InvalidCastException if CreateBoat does not return a TransportBoat.
    /// </summary>
    public TransportBoat CreateTestTransportBoat(Building port)
    {
        TransportBoat boat = (TransportBoat)CreateBoat(BoatID.Lugger, port.occupierData.mainBaseLayer, port.occupierData.rotation, port.ownerData.owner);
        Unit unit = CreateUnit(UnitID.CARRIER, port.occupierData.mainBaseLayer, port.ownerData.owner, null, -1);
        unit.SetParentEntity(boat);
        boat.AddWorkerUnit(unit);
        boat.HeadToPort(port);
        boat.DockAtPort();
        return boat;
    }

    /// <summary>
    /// New boats start UNDER_CONSTRUCTION unless another state is passed.
    /// </summary>
    public Boat CreateBoat(BoatID boatId, FloorTileLayer layer, FloorIntVector2 direction, Player owner, Boat.State initialState = Boat.State.UNDER_CONSTRUCTION)
    {
        Boat boat = CreateEntity<Boat>((byte)boatId);

        boat.OnCreation(owner, layer, direction, initialState);

        Debug.Log(ReusableData.FormatString<Boat>("CreateBoat() - boat:{0}", boat));
        
        boats.Add(boat);

        return boat;
    }

    /// <summary>
    /// Removes the boat from boats, then runs the shared destruction handling.
    /// </summary>
    public void DestroyBoat(Boat boat)
    {
        boats.Remove(boat);

        OnEntityDestroyed(boat);
    }
}
