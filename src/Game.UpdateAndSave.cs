/*
 * Advances the game simulation one tick at a time and writes the game state into a byte buffer.
 * CustomUpdate first decides whether the tick may run. In networked play it waits on a
 * host-granted tick ceiling and on the next expected future command. It then drains the per-tick
 * queues, keyed by gameTick, in a fixed order: user commands, sync checks, player actions, item
 * and category demands, unit demands and entity actions. After that it updates dirty entities and
 * increments gameTick. Serialise writes fields one after another through DataEncoder calls that
 * each return the next offset, so the order of those calls is the layout of the saved data.
 */
using System;
using System.Collections.Generic;
using MiroRix.Network;
using Newtonsoft.Json;
using UnityEngine;

public partial class Game {
    /// <summary>
    /// Runs at most one tick per call and returns early, without touching gameTick, whenever
    /// networked play must wait. Each scheduled queue is looked up by the current gameTick and its
    /// entry is removed after processing, so every scheduled item runs once.
    /// </summary>
    public void CustomUpdate(int gameSpeed) {
        if (networkMode == Game.NetworkMode.NETWORKED) {
            // Once gameTick reaches the ceiling, only the active host can raise it. It passes the
            // current tick and 60 times the game speed (120 at speed 2) and stores the ceiling the
            // network manager returns. Clients, and a host whose game is not active, return and
            // wait for a new ceiling.
            if (gameTick >= mpMaxTick) {
                if (GameNetworkManager.instance.isGameActive && GameNetworkManager.instance.IsHost()) {
                    mpMaxTick = GameNetworkManager.instance.SendGameTargetTick(gameTick, (60 * CoreManager.instance.GetGameSpeed()));

                    // If the new ceiling the host received still does not exceed gameTick, the
                    // host also stalls for this frame.
                    if (gameTick >= mpMaxTick) {
                        return;
                    }
                }
                else {
                    return;
                }
            }

            // The tick of the next expected future command is held until that command arrives. The
            // start time uses sentinels. float.MinValue, set below, means no wait is running, so
            // the first held frame (any value under -100) stores Time.time and returns.
            if (gameTick == mpNextFutureUserCommandTick) {
                if (mpNextFutureUserCommandStartWaitTime < -100f) {
                    mpNextFutureUserCommandStartWaitTime = Time.time;
                    return;
                }
                else if (Time.time - mpNextFutureUserCommandStartWaitTime > mpNextFutureUserCommandStartMaxWaitTime) {
                    UnityEngine.Debug.LogFormat("OOPS - gameTick: {0}", gameTick);
                    UnityEngine.Debug.LogFormat("OOPS - CoreManager.instance.GetGameSpeedIndex(): {0}", CoreManager.instance.GetGameSpeedIndex());
                    UnityEngine.Debug.LogFormat("OOPS - Time.time: {0}, mpNextFutureUserCommandStartWaitTime: {1}", Time.time, mpNextFutureUserCommandStartWaitTime);
                    UnityEngine.Debug.LogFormat("OOPS - (Time.time - mpNextFutureUserCommandStartWaitTime): {0}, mpNextFutureUserCommandStartMaxWaitTime: {1}", Time.time - mpNextFutureUserCommandStartWaitTime, mpNextFutureUserCommandStartMaxWaitTime);
                    mpNextFutureUserCommandStartWaitTime = -50f;

                    GameNetworkManager.instance.RegisterTimingDesync();
                }
                return;
            }

            // Reaching this line means the tick is not held, so the timer returns to its "not
            // waiting" sentinel and the next hold starts a fresh measurement.
            mpNextFutureUserCommandStartWaitTime = float.MinValue;
        }

        int count = 0;
        int i = 0;

        List<UserCommand> timestampUserCommandList;
        // User commands scheduled for this tick run in list order, and then the tick's entry is
        // removed.
        if (allUserCommandsTimestampDict.TryGetValue(gameTick, out timestampUserCommandList)) {
            count = timestampUserCommandList.Count;
            for (i = 0; i < count; i++) {
                ProcessUserCommand(timestampUserCommandList[i]);
            }

            allUserCommandsTimestampDict.Remove(gameTick);

            // In replay, an empty command dictionary means every recorded command has been
            // replayed. The speed is set to 0, replay mode is cancelled, and the player is told
            // they can keep playing.
            if (playbackMode == PlaybackMode.REPLAY) {
                if (allUserCommandsTimestampDict.Count == 0) {
                    CoreManager.instance.SetGameSpeed(0, false);
                    CancelReplay();

                    WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() {
                        message = "Replay has completed, but you can carry on playing",
                        closeFunc = () => { }
                    });
                }
            }
        }

        // Every syncCheckInterval ticks, outside playback, a state snapshot is taken into arrays
        // sized 10 entries per player for units and 10 per player for economy items. For example,
        // with 4 players each array holds 40 ints. In single player the snapshot is recorded as a
        // SyncCheckUserCommand from the local player.
        if ((playbackMode == PlaybackMode.NONE) && (networkMode == Game.NetworkMode.SINGLE_PLAYER) && (gameTick % codex.globalInfo.syncCheckInterval == 0)) {
            int playerCount = playerManager.playerCount;

            int syncCheckDataCount = 10;
            int syncCheckEconDataCount = 10;
            int[] syncCheckDataUnitUIds = new int[syncCheckDataCount * playerCount];
            int[] syncCheckDataUnitPosXs = new int[syncCheckDataCount * playerCount];
            int[] syncCheckDataUnitPosYs = new int[syncCheckDataCount * playerCount];
            int[] syncCheckDataItemUIds = new int[syncCheckEconDataCount * playerCount];
            int[] syncCheckDataItemLastCurrentStorageAddedTicks = new int[syncCheckEconDataCount * playerCount];
            GetSyncCheckDataV2(syncCheckDataCount, syncCheckEconDataCount, ref syncCheckDataUnitUIds, ref syncCheckDataUnitPosXs, ref syncCheckDataUnitPosYs, ref syncCheckDataItemUIds, ref syncCheckDataItemLastCurrentStorageAddedTicks);

            RecordUserCommand(new SyncCheckUserCommand(syncCheckDataUnitUIds, syncCheckDataUnitPosXs, syncCheckDataUnitPosYs, syncCheckDataItemUIds, syncCheckDataItemLastCurrentStorageAddedTicks), Player.me);
        }
        else if ((playbackMode == PlaybackMode.NONE) && (networkMode == Game.NetworkMode.NETWORKED) && (gameTick % codex.globalInfo.syncCheckInterval == 0)) {
            // The networked snapshot is built the same way, but it is wrapped in SyncCheckData so
            // it can be compared across machines.
            int playerCount = playerManager.playerCount;

            int syncCheckDataCount = 10;
            int syncCheckEconDataCount = 10;
            int[] syncCheckDataUnitUIds = new int[syncCheckDataCount * playerCount];
            int[] syncCheckDataUnitPosXs = new int[syncCheckDataCount * playerCount];
            int[] syncCheckDataUnitPosYs = new int[syncCheckDataCount * playerCount];
            int[] syncCheckDataItemUIds = new int[syncCheckEconDataCount * playerCount];
            int[] syncCheckDataItemLastCurrentStorageAddedTicks = new int[syncCheckEconDataCount * playerCount];
            GetSyncCheckDataV2(syncCheckDataCount, syncCheckEconDataCount, ref syncCheckDataUnitUIds, ref syncCheckDataUnitPosXs, ref syncCheckDataUnitPosYs, ref syncCheckDataItemUIds, ref syncCheckDataItemLastCurrentStorageAddedTicks);

            SyncCheckData syncCheckData = new SyncCheckData() {
                unitUIds = syncCheckDataUnitUIds,
                unitPosXs = syncCheckDataUnitPosXs,
                unitPosYs = syncCheckDataUnitPosYs,
                itemUIds = syncCheckDataItemUIds,
                itemLastCurrentStorageAddedTicks = syncCheckDataItemLastCurrentStorageAddedTicks
            };

            // The host stores its snapshot as the reference for this tick and records a
            // MultiplayerSyncCheckUserCommand carrying it. Clients keep their own snapshot keyed
            // by tick.
            if (GameNetworkManager.instance.IsHost()) {
                MultiplayerManager.Instance.SetLastHostSyncCheckData(gameTick, syncCheckData);
                RecordUserCommand(new MultiplayerSyncCheckUserCommand(gameTick, syncCheckDataUnitUIds, syncCheckDataUnitPosXs, syncCheckDataUnitPosYs, syncCheckDataItemUIds, syncCheckDataItemLastCurrentStorageAddedTicks, true), Player.me);
            }
            else {
                multiplayerSyncCheckDataDict[gameTick] = syncCheckData; // Attach sync check data to current game tick
            }
        }

        List<PlayerActionTimestamp> tempPlayerActionTimestampList;
        // Player actions for this tick are processed one by one, and each exception is reported
        // separately so later actions still run. Release sits inside the try, so an action whose
        // processing throws is not released. The list goes back to the ReusableData pool before
        // its key is removed.
        if (playerActionTimestampDict.TryGetValue(gameTick, out tempPlayerActionTimestampList)) {
            count = tempPlayerActionTimestampList.Count;
            for (i = 0; i < count; i++) {
                PlayerActionTimestamp tempPlayerActionTimestamp = tempPlayerActionTimestampList[i];
                try {
                    tempPlayerActionTimestamp.player.ProcessAction(tempPlayerActionTimestamp.action);
                    tempPlayerActionTimestamp.Release();
                }
                catch (System.Exception e) {
                    BugReportManager.RegisterBug(e);
                }
            }
            ReusableData.Release(tempPlayerActionTimestampList);

            playerActionTimestampDict.Remove(gameTick);
        }

        List<ItemDemand> itemDemandTimestampList;
        // Item demands are walked from the last entry to the first. A demand that TrySourceItem
        // cannot satisfy gets checkTick -1. The list is then cleared, returned to the pool, and
        // removed from the dictionary.
        if (itemDemandTimestampDict.TryGetValue(gameTick, out itemDemandTimestampList)) {
            for (i = itemDemandTimestampList.Count - 1; i >= 0; i--) {
                ItemDemand itemDemand = itemDemandTimestampList[i];
                try {
                    if (!TrySourceItem(itemDemand)) {
                        itemDemand.checkTick = -1;
                    }
                }
                catch (System.Exception e) {
                    BugReportManager.RegisterBug(e);
                }
            }
            itemDemandTimestampList.Clear();
            ReusableData.Release(itemDemandTimestampList);

            itemDemandTimestampDict.Remove(gameTick);
        }

        List<ItemCategoryDemand> itemCategoryDemandTimestampList;
        // Category demands follow the same pattern as item demands: walked in reverse, marked -1
        // when unsourced, then cleared, pooled and removed.
        if (itemCategoryDemandTimestamps.TryGetValue(gameTick, out itemCategoryDemandTimestampList)) {
            for (i = itemCategoryDemandTimestampList.Count - 1; i >= 0; i--) {
                ItemCategoryDemand itemCategoryDemand = itemCategoryDemandTimestampList[i];
                if (!TrySourceCategoryItem(itemCategoryDemand)) {
                    itemCategoryDemand.checkTick = -1;
                }
            }
            itemCategoryDemandTimestampList.Clear();
            ReusableData.Release(itemCategoryDemandTimestampList);

            itemCategoryDemandTimestamps.Remove(gameTick);
        }

        List<UnitDemand> unitDemandTimestampList;
        // A demand from a building is sourced by the building itself when it can create the unit.
        // Otherwise the route pathfinder searches from the building. On success the unit is
        // created and deployed and the demand is removed.
        if (unitDemandTimestamps.TryGetValue(gameTick, out unitDemandTimestampList)) {
            foreach (UnitDemand unitDemand in unitDemandTimestampList) {
                if (unitDemand.sourcingEntity.type == EntityInfo.Type.BUILDING) {
                    Building building = unitDemand.sourcingEntity as Building;
                    Building sourceBuilding = null;
                    Flag sourceFlag = null;

                    if (building.CanCreateUnit()) {
                        sourceBuilding = building;
                    }

                    if (sourceBuilding == null) {
                        RoutePathfinder.SourceUnit(unitDemand.unitTypeId, building, null, out sourceBuilding, out sourceFlag);
                    }

                    if (sourceBuilding != null) {
                        sourceBuilding.CreateAndDeployUnit(unitDemand, sourceFlag);
                        RemoveUnitDemand(unitDemand, false);
                    }
                    else {
                        // With no source, a building that has no flag gets checkTick -1. Otherwise
                        // the demand is rescheduled unitDemandRecheckFrequency seconds ahead,
                        // rounded to ticks. For example, 2.5 seconds at 30 ticks per second puts
                        // it 75 ticks later.
                        if (building.flag == null) {
                            unitDemand.checkTick = -1;
                        }
                        else {
                            MarkUnitDemand(unitDemand, gameTick + Mathf.RoundToInt(codex.globalInfo.unitDemandRecheckFrequency * CoreManager.ticksPerSecond));
                        }
                    }
                }
                else if (unitDemand.sourcingEntity.type == EntityInfo.Type.LAND_ROUTE) {
                    // A land-route demand is sourced by searching from the route's flag1. It
                    // succeeds only if the found building has a flag. The unit is created through
                    // that building's botCreationData rather than through the building itself.
                    LandRoute landRoute = unitDemand.sourcingEntity as LandRoute;
                    Building sourceBuilding = null;
                    Flag sourceFlag = null;

                    RoutePathfinder.SourceUnit(unitDemand.unitTypeId, null, landRoute.flag1, out sourceBuilding, out sourceFlag);

                    if (sourceBuilding != null && sourceBuilding.flag != null) {
                        sourceBuilding.botCreationData.CreateAndDeployUnit(unitDemand, sourceFlag);
                        RemoveUnitDemand(unitDemand, false);
                    }
                    else {
                        MarkUnitDemand(unitDemand, gameTick + Mathf.RoundToInt(codex.globalInfo.unitDemandRecheckFrequency * CoreManager.ticksPerSecond));
                    }
                }
            }

            unitDemandTimestamps.Remove(gameTick);
        }

        List<EntityActionTimestamp> entityActionTimestampList;
        // Entity actions are copied into a reusable list first. Processing then iterates a fixed
        // snapshot, even if the dictionary's list changes during Process. The finally block
        // releases every timestamp, even one whose Process threw.
        if (entityActionTimestampDict.TryGetValue(gameTick, out entityActionTimestampList)) {
            processEntityActionTimestampList.Clear();
            foreach(EntityActionTimestamp entityActionTimestamp in entityActionTimestampList) {
                processEntityActionTimestampList.Add(entityActionTimestamp);
            }

            count = processEntityActionTimestampList.Count;
            for (i = 0; i < count; i++) {
                EntityActionTimestamp entityActionTimestamp = processEntityActionTimestampList[i];
                try {
                    entityActionTimestamp.Process();
                }
                catch (System.Exception e) {
                    BugReportManager.RegisterBug(e);
                }
                finally {
                    entityActionTimestamp.Release();
                }
            }

            ReusableData.Release(entityActionTimestampList);

            entityActionTimestampDict.Remove(gameTick);
        }

        try {
            // Dirty entities are held in a linked list. The next node is read before CustomUpdate,
            // so an entity can unlink itself during its update without breaking the walk. The
            // single try around the loop means one exception skips the remaining entities for this
            // tick.
            LinkedListNode<Entity> node = dirtyEntities.First;
            LinkedListNode<Entity> next;
            while (node != null) {
                next = node.Next;
                node.Value.CustomUpdate();
                node = next;
            }
        }
        catch (System.Exception e) {
            Debug.LogError("e:" + e);
            BugReportManager.RegisterBug(e);
        }

        gameTick++;

        // When the tick reaches the limit, the limit is pushed to int.MaxValue, so time-up is
        // registered only once.
        if (gameTick >= gameTickLimit) {
            gameTickLimit = int.MaxValue;
            playerManager.RegisterTimeUp();
        }
    }

    /// <summary>
    /// Times both phases separately with real time and logs each duration.
    /// </summary>
    public void InitAndRefreshFogOfWar() {
        float startTime = Time.realtimeSinceStartup;
        InitFogOfWar();
        float midTime = Time.realtimeSinceStartup;
        Debug.LogFormat("TOOK - InitFogOfWar: {0}", midTime - startTime);

        RefreshAllFogOfWar();
        float endTime = Time.realtimeSinceStartup;
        Debug.LogFormat("TOOK - RefreshAllFogOfWar: {0}", endTime - midTime);
    }

    /// <summary>
    /// Asks every player, in list order, to update its own fog of war.
    /// </summary>
    void InitFogOfWar() {
        foreach (Player player in playerManager.players) {
            player.UpdateFogOfWar();
        }
    }

    /// <summary>
    /// Every tile is reset for every player: INVISIBLE when fog is on, VISIBLE when it is off. In
    /// the map editor, tiles refresh their scenario fog instead. With fog on, three separate passes
    /// run over the players: all clears, then updates for players whose territory is visible, then
    /// post-updates. This way no player's clear can follow another player's update.
    /// </summary>
    public void RefreshAllFogOfWar() {
        Debug.Log("#FOG# RefreshFogOfWar - enviromentVariables.IsFogWar():" + environmentVariables.IsFogWar() + ", player:" + Player.me);

        bool doesTerritoryHideFog = environmentVariables.IsFogWar();
        for (int i = 0; i < floorData.width; i++) {
            for (int j = 0; j < floorData.height; j++) {
                if (mode == Mode.GAME) {
                    foreach (Player player in playerManager.players) {
                        floorData.tiles[i, j].UpdateFogOfWar(player, doesTerritoryHideFog ? FloorTile.FogOfWar.INVISIBLE : FloorTile.FogOfWar.VISIBLE);
                    }
                }
                else if (mode == Mode.MAP_EDITOR) {
                    floorData.tiles[i, j].UpdateScenarioFogOfWar();
                }
            }
        }

        if (doesTerritoryHideFog) {
            for (int i = 0; i < playerManager.playerCount; i++) {
                playerManager.players[i].ClearFogOfWar();
            }

            for (int i = 0; i < playerManager.playerCount; i++) {
                Player player = playerManager.players[i];
                if (environmentVariables.IsPlayerTerritoryVisible(player)) {
                    player.UpdateFogOfWar();
                }
            }

            for (int i = 0; i < playerManager.playerCount; i++) {
                playerManager.players[i].PostUpdateFogOfWar();
            }
        }
    }

    /// <summary>
    /// Toggles the flag and adds or removes both space port sizes in each player's building
    /// availability set. It then shows or hides the market button to match.
    /// </summary>
    public void ChangeMarketEnabled(bool isOn) {
        isMarketEnabled = isOn;

        foreach(Player player in playerManager.players) {
            if (isMarketEnabled) {
                player.buildingAvailabilityHash.Add(BuildingID.Space_Port);
                player.buildingAvailabilityHash.Add(BuildingID.Space_Port_Large);
            }
            else {
                player.buildingAvailabilityHash.Remove(BuildingID.Space_Port);
                player.buildingAvailabilityHash.Remove(BuildingID.Space_Port_Large);
            }
        }

        GameUI.instance.marketBtn.gameObject.SetActive(isMarketEnabled);
    }

    /// <summary>
    /// Gathers all pending user commands ordered by ascending tick. Commands within one tick keep
    /// their list order. Results are appended to the caller's list, and that list is not cleared
    /// first.
    /// </summary>
    public void GetFutureCommands(ref List<UserCommand> futureCommands) {
        List<TempCommandSet> tempCommandSets = new List<TempCommandSet>();
        foreach (KeyValuePair<int, List<UserCommand>> pair in allUserCommandsTimestampDict) {
            tempCommandSets.Add(new TempCommandSet() { tick = pair.Key, commands = pair.Value });
        }
        tempCommandSets.Sort((TempCommandSet set1, TempCommandSet set2) => {
            return set1.tick.CompareTo(set2.tick);
        });

        foreach (TempCommandSet tempCommandSet in tempCommandSets) {
            futureCommands.AddRange(tempCommandSet.commands);
        }
    }

    /// <summary>
    /// Does nothing in production builds. Elsewhere it copies exactly lastTempGameBufferLength
    /// bytes of the temporary save buffer into lastSaveGameData, resized to that length.
    /// </summary>
    public void OnGameSaved(SaveGame saveGame, bool isAutosave, int oldestAutosaveId) {
        if (ResourceSingleton<ProjectRomeSettings>.Instance.buildType == ProjectRomeSettings.BuildType.PRODUCTION) {
            return;
        }

        Debug.Log("onGameSaved() - autoSaveId:" + oldestAutosaveId + ", SaveGameManager.Instance.lastTempGameBufferLength:" + SaveGameManager.Instance.lastTempGameBufferLength);
        Array.Resize(ref lastSaveGameData, SaveGameManager.Instance.lastTempGameBufferLength);
        Buffer.BlockCopy(SaveGameManager.Instance.tempGameBuffer, 0, lastSaveGameData, 0, SaveGameManager.Instance.lastTempGameBufferLength);

        if (isAutosave) {
            doesNeedToClearAutosaveCommands = true;
        }

        // When an autosave overwrites the oldest slot, the tick at which that slot was last
        // written becomes clearOldestAutoSaveCommandTick. The slot is then mapped to the current
        // tick for the next rotation.
        if (isAutosave && oldestAutosaveId > -1) {
            doesNeedToClearAutosaveCommands = true;

            int oldAutosaveTick;
            if (autosaveIdTickDict.TryGetValue(oldestAutosaveId, out oldAutosaveTick)) {
                clearOldestAutoSaveCommandTick = oldAutosaveTick;
            }

            autosaveIdTickDict[oldestAutosaveId] = gameTick;
        }
    }

    /// <summary>
    /// Serialises from offset 0, so the returned end offset equals the number of bytes written.
    /// </summary>
    public int GetSerialisation(byte[] buffer) {
        return Serialise(buffer, 0);
    }

    /// <summary>
    /// Returns the offset just past the last written byte. Each encoder call returns the offset
    /// after the data it wrote, and that offset feeds the next call. The caller's buffer must be
    /// large enough for the whole state.
    /// </summary>
    public int Serialise(byte[] buffer, int offset) {
        // Marks where the current section began, so RecordSerialiseTimestamp can log each
        // section's size.
        int prevOffset = offset;

        offset = settings.Serialise(buffer, offset);

        offset = DataEncoder.EncodeObj(creationCodex, buffer, offset);
        offset = DataEncoder.Encode(creationBundleVersion, buffer, offset);
        offset = DataEncoder.Encode(scenarioBundleVersion, buffer, offset);
        offset = DataEncoder.Encode(wasInitiatedAsAI, buffer, offset);

        offset = DataEncoder.Encode(isMarketEnabled, buffer, offset);

        offset = DataEncoder.Encode(isTerritoryEnabled, buffer, offset);
        offset = DataEncoder.Encode(isFogOfWar, buffer, offset);

        offset = DataEncoder.Encode(isSandbox, buffer, offset);
        Debug.Log("ENCODE----sandboxGameSettings:" + sandboxGameSettings);
        offset = DataEncoder.EncodeObj(sandboxGameSettings, buffer, offset);
        offset = DataEncoder.EncodeObj(mapGenerationSettings, buffer, offset);
        offset = DataEncoder.EncodeObj(multiplayerGameSettings, buffer, offset);

        RecordSerialiseTimestamp("settings", ref prevOffset, offset);

        int count = 0;

        Debug.Log("ENCODE----mode:" + mode);

        // The map editor re-serialises the scenario terrain into a newly allocated 64 MB buffer,
        // which is also shared through the static ScenarioGame field. In that case only the bytes
        // actually produced are written. Other modes write the full length of the buffer they
        // already hold.
        if (mode == Mode.MAP_EDITOR) {
            ScenarioGame.scenarioTerrainDataBuffer = new byte[64 * 1024 * 1024];// 64 MB

            count = SerialiseUtils.GetSerialisation(scenarioTerrainData, ScenarioGame.scenarioTerrainDataBuffer);/// Warning - There must be enough space in the buffer to serialise!

            scenarioTerrainDataBuffer = ScenarioGame.scenarioTerrainDataBuffer;
        }
        else {
            count = scenarioTerrainDataBuffer.Length;
        }
        offset = DataEncoder.Encode(scenarioTerrainDataBuffer, buffer, offset, count);

        RecordSerialiseTimestamp("scenarioTerrainDataBuffer", ref prevOffset, offset);

        // Map editor saves end after settings and terrain. Everything below is written only for
        // games.
        if (mode == Mode.MAP_EDITOR) {
            return offset;
        }

        // Processed user commands come first among the game-only data, ahead of players and the
        // floor.
        offset = DataEncoder.EncodeExtList(processedUserCommands, buffer, offset);

        RecordSerialiseTimestamp("processedUserCommands", ref prevOffset, offset);

        offset = DataEncoder.EncodeObj(playerManager, buffer, offset);
        RecordSerialiseTimestamp("players", ref prevOffset, offset);

        offset = floorData.Serialise(buffer, offset);
        RecordSerialiseTimestamp("floor", ref prevOffset, offset);

        // The per-player buildings, units, unit demands and items are flattened, in player order,
        // into reusable lists. The lists are cleared first so contents from an earlier save do not
        // carry over.
        serialiseAllBuildings.Clear();
        serialiseAllUnits.Clear();
        serialiseAllUnitDemands.Clear();
        serialiseAllItems.Clear();

        for (int i = 0; i < playerManager.playerCount; i++) {
            Player player = playerManager.players[i];
            foreach (Building building in player.buildings) {
                serialiseAllBuildings.Add(building);
            }
            foreach (Unit unit in player.units) {
                serialiseAllUnits.Add(unit);
            }
            foreach (UnitDemand unitDemand in player.unitDemands) {
                serialiseAllUnitDemands.Add(unitDemand);
            }
            foreach (Item item in player.items) {
                serialiseAllItems.Add(item);
            }
        }
        // Each entity collection is written in a fixed sequence. Adding, removing or reordering a
        // line here changes the saved layout.
        offset = DataEncoder.EncodeExtList(animals, buffer, offset);
        offset = DataEncoder.EncodeExtList(boats, buffer, offset);
        offset = DataEncoder.EncodeExtList(bridges, buffer, offset);
        offset = DataEncoder.EncodeExtList(serialiseAllBuildings, buffer, offset);
        RecordSerialiseTimestamp("serialiseAllBuildings", ref prevOffset, offset);
        offset = DataEncoder.EncodeExtList(unownedBuildings, buffer, offset);
        offset = DataEncoder.EncodeExtList(unownedStructures, buffer, offset);
        RecordSerialiseTimestamp("unowned", ref prevOffset, offset);
        offset = DataEncoder.EncodeExtList(cliffs, buffer, offset);
        RecordSerialiseTimestamp("cliffs", ref prevOffset, offset);
        offset = DataEncoder.EncodeExtList(waterContents, buffer, offset);
        offset = DataEncoder.EncodeList(waterContentGroups, buffer, offset);
        RecordSerialiseTimestamp("fishes", ref prevOffset, offset);
        offset = DataEncoder.EncodeExtList(flags, buffer, offset);
        RecordSerialiseTimestamp("flags", ref prevOffset, offset);
        offset = DataEncoder.EncodeExtList(floras, buffer, offset);
        RecordSerialiseTimestamp("flora", ref prevOffset, offset);
        offset = DataEncoder.EncodeExtList(ices, buffer, offset);
        offset = DataEncoder.EncodeExtList(serialiseAllItems, buffer, offset);
        offset = DataEncoder.EncodeExtList(naturalResources, buffer, offset);
        offset = DataEncoder.EncodeList(naturalResourceGroups, buffer, offset);
        offset = DataEncoder.EncodeExtList(projectiles, buffer, offset);
        offset = DataEncoder.EncodeExtList(landRoutes, buffer, offset);
        offset = DataEncoder.EncodeExtList(roadBridges, buffer, offset);
        offset = DataEncoder.EncodeExtList(roadBridgeSegments, buffer, offset);
        offset = DataEncoder.EncodeExtList(structures, buffer, offset);
        offset = DataEncoder.EncodeExtList(tracks, buffer, offset);
        offset = DataEncoder.EncodeExtList(trains, buffer, offset);
        offset = DataEncoder.EncodeExtList(trainEngines, buffer, offset);
        offset = DataEncoder.EncodeExtList(trainHoppers, buffer, offset);
        offset = DataEncoder.EncodeExtList(tunnels, buffer, offset);
        offset = DataEncoder.EncodeExtList(tunnelSegments, buffer, offset);
        offset = DataEncoder.EncodeExtList(serialiseAllUnits, buffer, offset);
        offset = DataEncoder.EncodeList(trackTiles, buffer, offset);
        RecordSerialiseTimestamp("entities", ref prevOffset, offset);
        // Unit demands and the tick-keyed building-needs and player-action schedules are written
        // after all entities.
        offset = DataEncoder.EncodeList(serialiseAllUnitDemands, buffer, offset);
        offset = DataEncoder.EncodeIntListDict(buildingActiveNeedsTimestamps, buffer, offset);

        offset = DataEncoder.EncodeIntListDict(playerActionTimestampDict, buffer, offset);

        // The current tick and the running uid counters for entities and user commands are stored
        // after the scheduled queues.
        offset = DataEncoder.Encode(gameTick, buffer, offset);
        offset = DataEncoder.Encode(currentEntityUId, buffer, offset);
        offset = DataEncoder.Encode(currentUserCommandUId, buffer, offset);

        // Environment variables are refreshed immediately before being written, so the saved
        // values reflect the current state.
        environmentVariables.Refresh();
        offset = environmentVariables.Serialise(buffer, offset);

        offset = DataEncoder.EncodeObj(victoryData, buffer, offset);
        offset = DataEncoder.EncodeObj(marketData, buffer, offset);

        offset = DataEncoder.EncodeObj(tutorialManager2, buffer, offset);

        offset = DataEncoder.Encode(designMode, buffer, offset);

        // The dirty entity collection is written through a dedicated entity encoder rather than a
        // list encoder.
        offset = DataEncoder.EncodeEntities(dirtyEntities, buffer, offset);

        offset = DataEncoder.Encode(minFixedRoadLength, buffer, offset);
        offset = DataEncoder.Encode(maxFixedRoadLength, buffer, offset);

        /// # Custom - Pickup/Drop tasks (Tick / Entity UId collection as seen in usual manner)
        offset = DataEncoder.EncodeIntListDict(entityActionTimestampDict, buffer, offset);

        // The custom log data is written after the entity action schedule and before the transport
        // connection counter.
        offset = DataEncoder.Encode(customLogs, buffer, offset);/// # Custom - Logs with bugs

        /// # Custom - Serialise currentTransportConnectionUIdCounter
        offset = DataEncoder.Encode(currentTransportConnectionUIdCounter, buffer, offset);
        // A run of game-rule flags follows, each a separate encoded value in this fixed order.
        offset = DataEncoder.Encode(isFreeConstruction, buffer, offset);
        offset = DataEncoder.Encode(isFreeLandRoutes, buffer, offset);

        offset = DataEncoder.Encode(publishedFileId, buffer, offset);

        offset = DataEncoder.Encode(isSpacePortsUnlimited, buffer, offset);
        offset = DataEncoder.Encode(isMonumentUnlimited, buffer, offset);
        offset = DataEncoder.Encode(isElevatedRailUnrestricted, buffer, offset);
        offset = DataEncoder.Encode(hasShownChallengeCompleteScreen, buffer, offset);
        offset = DataEncoder.Encode(isChallengeEnabled, buffer, offset);
        offset = DataEncoder.Encode(isFreeResourceCreation, buffer, offset);

        // The frontier id, its validity flag and its score mode are written together.
        offset = DataEncoder.Encode(activeFrontierId, buffer, offset);
        offset = DataEncoder.Encode(isFrontierValid, buffer, offset);
        offset = DataEncoder.Encode(frontierScoreMode, buffer, offset);

        // Active mod ids and the mod instance list are written next, followed by the tick limit
        // and the network mode, which end the data.
        offset = DataEncoder.Encode(activeModIds, buffer, offset);
        offset = DataEncoder.EncodeList(activeModInstances, buffer, offset);

        offset = DataEncoder.Encode(gameTickLimit, buffer, offset);

        offset = DataEncoder.Encode(networkMode, buffer, offset);

        return offset;
    }

    /// <summary>
    /// Logs the bytes written since the last mark and moves the mark forward by reference, so the
    /// next call measures only its own section. For example, prevOffset 100 and newOffset 340 logs
    /// 240, and prevOffset becomes 340.
    /// </summary>
    void RecordSerialiseTimestamp(string label, ref int prevOffset, int newOffset) {
        Debug.LogFormat("Game.Serialise() - {0}: {1}", label, newOffset - prevOffset);
        prevOffset = newOffset;
    }
}
