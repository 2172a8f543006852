/*
 * Places, validates and removes buildings and their child structures on the layered tile floor.
 * IsValidBuildingPosition checks a proposed placement and reports the failure in a ValidityResult.
 * CreateBuilding does the placement: it resolves train-station platform directions and a single
 * building to match, levels terrain through floorData.CanAdjustHeightForBuilding, lays entrance
 * paths, roads and flags, creates the entity, claims extra base layers and then spawns pier
 * structures. Footprint coordinates are flipped first if requested, then rotated, then added to an
 * anchor. Validation writes into shared scratch fields and pooled ReusableData collections, so
 * each call replaces what the previous call left there.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Game {
    /// <summary>
    /// Creates the building.
    /// There are some extra processes specifically for buildings.
    /// Buildings can overlap players, and their terrain layers must all be of the same height.
    /// </summary>
    public Building CreateBuilding(BuildingID buildingTypeId, Age age, FloorTileLayer mainFloorTileLayer, FloorIntVector2 buildingRotation, bool isFlipped, int manualHeightChange, Player player, Building.State initialState, bool isCreateFlag, bool isConstructionPaused) {
        // The creation-started event fires only for the local player, and it fires before any
        // terrain or entity work.
        if (player.IsMe()) {
            GameEventAggregator.Emit("meBuildingCreationStarted");
        }

        var buildingInfo = buildingTypeId.ToInfo();
        var trainStationInfo = buildingInfo.GetCompInfo<BuildingTrainStationDataInfo>(EntityDataComponent.TypeID.Building_Train_Station);
        // Stays null for buildings without a train-station component, and
        // CanAdjustHeightForBuilding then receives null instead of platform data.
        List<FloorTileLayerDirections> trainStationPlatformLayerDirsList = null;
        if (trainStationInfo != null) {
            trainStationPlatformLayerDirsList = new List<FloorTileLayerDirections>();
            foreach (var platformGroupSpec in trainStationInfo.platformGroupSpecs) {
                foreach (var offset in platformGroupSpec.offsets) {
                    var platformOffset = offset;
                    if (isFlipped) {
                        platformOffset.Flip();
                    }
                    var rotatedOffset = FloorIntVector2.Rotate(platformOffset, buildingRotation);
                    var rotatedPlatformDir = FloorIntVector2.Rotate(platformGroupSpec.platformDir, buildingRotation);
                    // The anchor is the main layer's coordinate minus the rotation vector, and the
                    // rotated offset and rotated platform direction are added to it. For example,
                    // main (10,10), rotation (0,1), rotated offset (2,0) and rotated direction
                    // (0,1) give (10,9)+(2,0)+(0,1) = (12,10).
                    var platformCoord = (mainFloorTileLayer.coord - buildingRotation) + rotatedOffset + rotatedPlatformDir;
                    var platformLayer = instance.floorData.GetLandLayer(platformCoord);
                    // Each platform layer is stored with two accepted track directions: the
                    // platform direction rotated one and three steps beyond the building rotation.
                    // IsValidBuildingPosition accepts an occupied platform-track offset only when
                    // the platform track there has one of these rotations.
                    trainStationPlatformLayerDirsList.Add(new FloorTileLayerDirections() { layer = platformLayer, dirHash = new HashSet<FloorIntVector2> {
                                FloorIntVector2.Rotate(platformGroupSpec.platformDir, buildingRotation.ToRotationInt() + 1),
                                FloorIntVector2.Rotate(platformGroupSpec.platformDir, buildingRotation.ToRotationInt() + 3),
                            } });
                }
            }
        }

        // Set only when every isMatchBuilding offset that holds a same-type occupier points to the
        // same building. Offsets without such an occupier are ignored, and finding two different
        // buildings resets it to null and stops the search.
        Building foundMatchBuilding = null;
        foreach (var buildingBaseOffset in buildingInfo.baseOffsets) {
            if (buildingBaseOffset.isMatchBuilding) {
                var coord = buildingBaseOffset.coord;
                if (isFlipped) {
                    coord.Flip();
                }
                var newCoord = FloorIntVector2.Rotate(coord, buildingRotation);

                // Match offsets are measured from the same anchor as the platforms, the main
                // layer's coordinate minus the rotation vector.
                FloorTileLayer layer = instance.floorData.GetLandLayer(mainFloorTileLayer.coord - buildingRotation + newCoord);
                if (layer != null && layer.HasOccupier(out Building occupierBuilding) && occupierBuilding.typeId == buildingTypeId) {
                    if (foundMatchBuilding == null) {
                        foundMatchBuilding = occupierBuilding;
                    }
                    else if (foundMatchBuilding != occupierBuilding) {
                        // There exist more match buildings in a single building
                        foundMatchBuilding = null;
                        break;
                    }
                }
            }
        }

        // NOTE: AUTO_UPGRADED building should not have the exact same level as the original one.
        if (initialState != Building.State.AUTO_UPGRADED) {
            // The shared tempValidityResult is reset before reuse, so that adjustments left by an
            // earlier call are not applied again.
            ReusableData.tempValidityResult.Reset();
            // For the headquarters the player argument is null, so the height check runs without a
            // player. The layerAdjustments list it fills is what gets applied below.
            floorData.CanAdjustHeightForBuilding(buildingTypeId == BuildingID.Headquarters ? null : player, buildingInfo, mainFloorTileLayer, buildingRotation, isFlipped, manualHeightChange, trainStationPlatformLayerDirsList, foundMatchBuilding, ref ReusableData.tempValidityResult);
            // Adjustments are applied from the last to the first. For the headquarters, each
            // adjusted layer then records its new heights as its original heights.
            for (int i = ReusableData.tempValidityResult.layerAdjustments.Count; i-- > 0;) {
                ReusableData.tempValidityResult.layerAdjustments[i].ApplyAdjustment(false);

                if (buildingTypeId == BuildingID.Headquarters) {
                    ReusableData.tempValidityResult.layerAdjustments[i].layer.SetOriginalHeights();
                }
            }
        }

        // Get Roads
        FloorIntVector2 layerCoord = mainFloorTileLayer.coord;
        // isAppend stays true unless the info has a custom entrance entry with the INVALID
        // coordinate. In that case the main layer itself is the base; otherwise the base is
        // shifted by the reversed rotation vector. A null or empty list also keeps isAppend true.
        bool isAppend = true;
        if (buildingInfo.customEntranceDirections != null) {
            if (buildingInfo.customEntranceDirections.Exists((FloorIntVector2Direction vector2Direction) => vector2Direction.coord == FloorIntVector2.INVALID)) {
                isAppend = false;
            }
        }
        if (isAppend) {
            layerCoord += FloorIntVector2.Reverse(buildingRotation);
        }

        FloorTileLayer baseLayer = floorData.GetLandLayer(layerCoord);
        // Colony ships and both harbour sizes may place entrance paths on unowned tiles as well as
        // on the player's own. Every other type needs player-owned tiles.
        TerritoryOwnershipRequirementType territoryOwnershipRequirementType = (buildingTypeId == BuildingID.Colony_Ship || buildingTypeId == BuildingID.Harbour || buildingTypeId == BuildingID.Harbour_Large ? TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned : TerritoryOwnershipRequirementType.PlayerOwnerOnly);
        // This runs for auto-upgraded buildings too, even though they skip the height and flag
        // steps.
        List<FloorTileLayer> entranceLayerList = ProcessEntranceLayersAndPaths(player, territoryOwnershipRequirementType, baseLayer, buildingInfo, buildingRotation, isFlipped);
        List<Flag> createdFlags = null;
        // Auto-upgraded buildings, and callers passing isCreateFlag false, get no flags, so
        // createdFlags stays null.
        if (initialState != Building.State.AUTO_UPGRADED && isCreateFlag) {
            createdFlags = new List<Flag>();
            foreach (var flgTile in entranceLayerList) {
                // Entrance layers that already carry a road are skipped. Each other entrance
                // reuses its existing flag or gets a new one, and then a single-layer Moving road
                // is created on it.
                if (!flgTile.landRouteTypeId.IsRoad()) {
                    createdFlags.Add(flgTile.flag == null ? CreateFlag(flgTile, player) : flgTile.flag);
                    CreateRoad(LandRouteType.LandRouteID.Moving, new List<FloorTileLayer> { flgTile }, player);
                }
            }
        }

        // Returns null without creating an entity when there is no land layer at the base
        // coordinate.
        if (baseLayer == null) {
            return null;
        }

        // A building whose construction costs for this age are empty starts as AUTO_ACTIVATE,
        // whatever state was passed in. The headquarters check runs after this, so the local
        // player's headquarters ends up in HEADQUARTERS_INTRO even when it is free.
        if (buildingInfo.GetAgeCompInfo<BuildingConstructionDataInfo>(age).costs.Count == 0) {
            initialState = Building.State.AUTO_ACTIVATE;
        }
        if (buildingTypeId == BuildingID.Headquarters && player.IsMe()) {
            initialState = Building.State.HEADQUARTERS_INTRO;
        }

        // Occupy the parent building's base tiles.
        var building = CreateEntity<Building>((byte)buildingTypeId);

        // The extra occupier layers are built before OnCustomCreation receives them.
        // CreateAdditionalBuildingOccupierLayers reads only the building's info, which is already
        // there once CreateEntity has returned.
        building.OnCustomCreation(player, age, initialState, buildingRotation, baseLayer, baseLayer.coord, CreateAdditionalBuildingOccupierLayers(player, baseLayer.coord, building, buildingRotation, isFlipped), entranceLayerList, isFlipped, createdFlags, isConstructionPaused);
        // Structures come after OnCustomCreation because CreateAdditionalBuildingStructures reads
        // the building's stored flip, rotation and main base layer.
        CreateAdditionalBuildingStructures(building);
        building.OnPostCreation();

        // The owner is told about the building only after its structures and post-creation step
        // are done.
        player.OnAddBuilding(building);

        // Skipped for auto-upgraded buildings, as are the height adjustment and flag creation
        // above.
        if (initialState != Building.State.AUTO_UPGRADED) {
            // Let land routes that can no longer path to this tile now calculate a new route.
            mainFloorTileLayer.RefreshLandRoute();
        }

        // Advice and alerts are checked only for the local player, and only when the building
        // starts in UNDER_FREE_CONSTRUCTION or AUTO_ACTIVATE.
        if (initialState == Building.State.UNDER_FREE_CONSTRUCTION || initialState == Building.State.AUTO_ACTIVATE) {
            if (player.IsMe()) {
                player.CheckAdviceAndAlerts(building);
            }
        }

        // Clear whole tree below
        foreach (var tempFloorTile in building.occupierData.additionalBaseLayers) {
            // Each of the building's additional base layers is passed to the owner's priority
            // clearance check.
            player.CheckPriorityLayerClearance(tempFloorTile);
        }

        // A debug custom-log entry records the new building's uid.
        AddCustomLog(new DebugGameCustomLogCommand.Entry {
            type = DebugGameCustomLogCommand.EntryType.CreateBuilding,
            uid = building.uid
        });

        return building;
    }

    /// <summary>
    /// Returns every entrance layer it finds and, as a side effect, creates Moving paths from them.
    /// CreateBuilding calls it with its computed base layer.
    /// </summary>
    public List<FloorTileLayer> ProcessEntranceLayersAndPaths(Player player, TerritoryOwnershipRequirementType territoryOwnershipRequirementType, FloorTileLayer mainBaseLayer, BuildingInfo buildingInfo, FloorIntVector2 rotation, bool isFlipped) {
        List<FloorTileLayer> entranceLayerList = new List<FloorTileLayer>();

        // With no custom entrances, the single entrance is the tile one rotation vector away from
        // the base. For example, base (5,5) with rotation (0,1) gives (5,6), and the path runs
        // from that layer to the base layer. An off-map tile leaves the returned list empty.
        if (buildingInfo.customEntranceDirections.Count == 0) {
            var pathTarget = floorData.GetFloorTile(mainBaseLayer.coord + rotation);
            if (pathTarget != null) {
                var otherLayer = pathTarget.GetLandLayer();
                entranceLayerList.Add(otherLayer);
                CreatePath(LandRouteType.LandRouteID.Moving, new List<FloorTileLayer>() { otherLayer, mainBaseLayer }, player, territoryOwnershipRequirementType);
            }
        }
        else {
            foreach (FloorIntVector2Direction coordDir in buildingInfo.customEntranceDirections) {
                // Entries with the INVALID coordinate only signal that the main layer is the base
                // (see isAppend in CreateBuilding), and they produce no entrance.
                if (coordDir.coord == FloorIntVector2.INVALID) {
                    continue;
                }

                var coord = coordDir.coord;
                if (isFlipped) {
                    coord.Flip();
                }
                // Custom entrance offsets are flipped, rotated and added directly to the base
                // layer's coordinate.
                coord.Rotate(rotation.ToRotationInt());

                var offsetTile = floorData.GetFloorTile(mainBaseLayer.coord + coord);
                if (offsetTile != null) {
                    var dir = coordDir.dir;
                    dir.Rotate(rotation.ToRotationInt());

                    var offsetLayer = offsetTile.GetLandLayer();
                    // The layer counts as an entrance even when no path is made from it.
                    entranceLayerList.Add(offsetLayer);

                    var dirLayer = floorData.GetLandLayer(offsetLayer.coord + dir);
                    // A path to the neighbour in the entrance's rotated direction is created only
                    // when the entrance layer is a valid path start under this ownership rule and
                    // that neighbour actually borders it.
                    if (floorData.IsValidPathStartLayer(player, offsetLayer, territoryOwnershipRequirementType, ref ReusableData.tempFloorTileLayerLandRoutePlacementError) &&
                        offsetLayer.HasNeighbour(dirLayer)) {
                        CreatePath(LandRouteType.LandRouteID.Moving, new List<FloorTileLayer>() { offsetLayer, dirLayer }, player, territoryOwnershipRequirementType);
                    }
                }
            }
        }

        return entranceLayerList;
    }

    /// <summary>
    /// Creates any additional base layers that the building will occupy (if any).
    /// </summary>
    public List<FloorTileLayer> CreateAdditionalBuildingOccupierLayers(Player owner, FloorIntVector2 mainBaseCoord, Building building, FloorIntVector2 rotation, bool isFlipped) {
        // Builds the list that CreateBuilding hands to OnCustomCreation. Each offset is flipped,
        // rotated and added to mainBaseCoord as is; offsets that land off the map are skipped.
        var additionalBaseLayers = new List<FloorTileLayer>();

        var buildingInfo = building.GetInfo<BuildingInfo>();
        for (int i = 0, ilen = buildingInfo.baseOffsets.Count; i < ilen; i++) {
            var buildingBaseOffset = buildingInfo.baseOffsets[i];

            var coord = buildingBaseOffset.coord;
            if (isFlipped) {
                coord.Flip();
            }
            coord.Rotate(rotation.ToRotationInt());

            var tile = floorData.GetFloorTile(mainBaseCoord + coord);
            if (tile != null) {
                var baseLayer = tile.GetLandLayer();
                // Only offsets marked isOccupy join the list, after their land layer's passability
                // has been set from the offset.
                if (buildingBaseOffset.isOccupy) {
                    baseLayer.SetIsPassable(buildingBaseOffset.isPassable);
                    additionalBaseLayers.Add(baseLayer);
                }

                // Pier offsets create a layer only where the land layer is at or below sea level.
                // Elsewhere nothing is added for them.
                if (buildingBaseOffset.layerTypeToCreate != FloorTileLayer.Type._NONE && buildingBaseOffset.layerTypeToCreate == FloorTileLayer.Type.PIER) {
                    if (baseLayer.IsBelowOrEqualSeaLevel()) {
                        int[] partialCorners = null;
                        // Custom corner heights are flipped before they are rotated, the same
                        // order used for coordinates. Without custom heights, null is passed.
                        if (buildingBaseOffset.customLayerHeights != null) {
                            if (isFlipped) {
                                partialCorners = FloorIntVector2.FlipCorners(buildingBaseOffset.customLayerHeights);
                                partialCorners = FloorIntVector2.RotateCorners(partialCorners, rotation);
                            }
                            else {
                                partialCorners = FloorIntVector2.RotateCorners(buildingBaseOffset.customLayerHeights, rotation);
                            }
                        }

                        // The pier layer sits one unit above sea level; for example, a sea level
                        // of 10 gives a height of 11.
                        var pierLayer = tile.AddPierLayer(FloorData.seaLevel + 1, partialCorners);
                        pierLayer.SetIsPassable(buildingBaseOffset.isPassable);
                        // A heightOccupation of -1 or lower leaves the pier layer's default in
                        // place.
                        if (buildingBaseOffset.heightOccupation > -1) {
                            pierLayer.SetHeightOccupation(buildingBaseOffset.heightOccupation);
                        }

                        // Each banned neighbour direction is flipped if needed and rotated with
                        // the building, so the same side stays blocked in every orientation. The
                        // loop runs from the last entry down.
                        for (int j = buildingBaseOffset.inaccessibleDirections.Count; j-- > 0;) {
                            var inaccessibleDirection = buildingBaseOffset.inaccessibleDirections[j];
                            if (isFlipped) {
                                inaccessibleDirection.Flip();
                            }
                            pierLayer.AddBannedNeighbourDirection(FloorIntVector2.Rotate(inaccessibleDirection, rotation));
                        }

                        additionalBaseLayers.Add(pierLayer);
                    }
                }
            }
        }

        return additionalBaseLayers;
    }

    /// <summary>
    /// Must run after OnCustomCreation, because it reads the building's own isFlipped, rotation and
    /// main base layer instead of taking them as arguments. Only the Pier structure type is
    /// created; other non-None values are passed over. Piers use the default rotation, belong to
    /// the building's owner and have the building as parent.
    /// </summary>
    public void CreateAdditionalBuildingStructures(Building building) {
        var buildingInfo = building.GetInfo<BuildingInfo>();
        for (int i = 0, iLen = buildingInfo.baseOffsets.Count; i < iLen; i++) {
            var buildingBaseOffset = buildingInfo.baseOffsets[i];
            var coord = buildingBaseOffset.coord;
            if (building.isFlipped) {
                coord.Flip();
            }
            coord.Rotate(building.occupierData.rotation.ToRotationInt());
            var tile = floorData.GetFloorTile(building.occupierData.mainBaseLayer.coord + coord);
            if (tile != null) {
                var baseLayer = tile.GetLandLayer();
                if (buildingBaseOffset.structureToCreate != StructureID.None) {
                    if (buildingBaseOffset.structureToCreate == StructureID.Pier) {
                        CreateStructure(StructureID.Pier, baseLayer, FloorIntVector2.DEFAULT_ROTATION, building.ownerData.owner, building);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks one candidate entrance layer and writes the failure type and coordinate into
    /// validityResult. A layer held by a non-utility occupier without a flag is rejected, unless
    /// this is an impermanent test and the occupier is a natural resource or tree. In that case
    /// true is returned with Entrance_Occupied still recorded. Free layers, layers holding a
    /// utility, and flagged layers go through the terrain and ownership checks instead.
    /// </summary>
    public bool IsValidBuildingEntranceLayer(Player player, FloorTileLayer floorTileLayer, TerritoryOwnershipRequirementType territoryOwnershipRequirementType, bool isImpermanentOccupyTest, ValidityResult validityResult) {
        if (floorTileLayer.IsOccupied() && floorTileLayer.occupier.type != EntityInfo.Type.UTILITY && floorTileLayer.flag == null) {
            validityResult.type = ValidityResultType.Entrance_Occupied;
            validityResult.coord = floorTileLayer.coord;

            if ((isImpermanentOccupyTest && (floorTileLayer.occupier.type == EntityInfo.Type.NATURAL_RESOURCE || floorTileLayer.occupier is Tree)) == false) {
                return false;
            }
        }
        else {
            // Below-water layers and WATER or MARSH types report Entrance_Below_Water.
            // IsValidBuildingPosition can ignore exactly this type when isBypassWaterChecks is
            // set.
            if (floorTileLayer.IsBelowWater() || floorTileLayer.type == FloorTileLayer.Type.WATER || floorTileLayer.type == FloorTileLayer.Type.MARSH) {
                validityResult.type = ValidityResultType.Entrance_Below_Water;
                validityResult.coord = floorTileLayer.coord;
                return false;
            }

            // Any remaining type other than LAND fails as Incorrect_Land_Type.
            if (floorTileLayer.type != FloorTileLayer.Type.LAND) {
                validityResult.type = ValidityResultType.Incorrect_Land_Type;
                validityResult.coord = floorTileLayer.coord;
                return false;
            }

            // PlayerOwnerOnly requires the player's own tile, while PlayerOwnerOrUnowned also
            // accepts a tile with a null owner. Both failures report Entrance_Outside_Territory,
            // as does a PlayerOwnerOnly layer that floorData rejects as a path start.
            if (territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwnerOnly && floorTileLayer.parentTile.owner != player) {
                validityResult.type = ValidityResultType.Entrance_Outside_Territory;
                validityResult.coord = floorTileLayer.coord;
                return false;
            }

            if (territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned && floorTileLayer.parentTile.owner != player && floorTileLayer.parentTile.owner != null) {
                validityResult.type = ValidityResultType.Entrance_Outside_Territory;
                validityResult.coord = floorTileLayer.coord;
                return false;
            }

            if (territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwnerOnly && floorData.IsValidPathStartLayer(player, floorTileLayer, territoryOwnershipRequirementType, ref ReusableData.tempFloorTileLayerLandRoutePlacementError) == false) {
                validityResult.type = ValidityResultType.Entrance_Outside_Territory;
                validityResult.coord = floorTileLayer.coord;
                return false;
            }

            // A layer reserved as prepared-occupied fails last, after the terrain and ownership
            // checks.
            if (floorTileLayer.IsPreparedOccupied()) {
                validityResult.type = ValidityResultType.Entrance_Occupied;
                validityResult.coord = floorTileLayer.coord;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true only if every check passes. The order is fog, count limit, AI reservations,
    /// entrances, building requirements, proximity, military range, then each footprint offset,
    /// then AI neighbours, terrain adjustment and pathfinding. On false, validityResult describes
    /// the failing check wherever that check sets it.
    /// </summary>
    public bool IsValidBuildingPosition(Player player, FloorTileLayer useFloorTileLayer, BuildingID buildingTypeId, Age age, FloorIntVector2 buildingRotation, bool isFlipped, int userHeightOffset
        , TerritoryOwnershipRequirementType territoryOwnershipRequirementType, bool shouldCheckPath, ref ValidityResult validityResult, HashSet<FloorIntVector2> bannedCoordsHash = null, HashSet<FloorIntVector2> resultCoordsHash = null, bool isImpermanentOccupyTest = false, List<FloorTileLayerDirections> matchTrackLayerDirs = null, Building matchBuilding = null, bool isBypassWaterChecks = false) {
        validityResult.Reset();

        resultCoordsHash?.Clear();

        // tempBuildingInfo is a shared field, overwritten on every call both here and in
        // IsValidBuildingPositionInRelationToBorder.
        tempBuildingInfo = buildingTypeId.ToInfo();
        // A floating watchtower always uses PlayerOwnerOrUnowned, overriding the caller's choice.
        if (buildingTypeId == BuildingID.Floating_Watchtower) {
            territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned;
        }

        if (buildingTypeId != BuildingID.Headquarters) {
            // A fog state of NONE for this player rejects the spot, except for the map editor
            // player. The headquarters skips this check.
            if (useFloorTileLayer.parentTile.GetFogOfWar(player) == FloorTile.FogOfWar.NONE && player != Player.mapEditor) {
                validityResult.type = ValidityResultType.Outside_Fog_Of_War;
                return false;
            }
        }

        int maxCount;
        // Types without an entry in buildingCountLimitDict have no limit. With a limit of 3, a
        // player who already holds 3 fails.
        if (player.buildingCountLimitDict.TryGetValue(buildingTypeId, out maxCount)) {
            if (player.buildingCountDict[buildingTypeId] >= maxCount) {
                validityResult.type = ValidityResultType.Amount_Limit_Reached;
                return false;
            }
        }

        // Reserved Coords
        if (player.ai2 != null) {
            // Only AI-controlled players have reservations. The placement layer fails if it would
            // block a reserved road path.
            if (player.ai2.IsCoordReservationBlockingRoadPath(useFloorTileLayer.coord)) {
                validityResult.type = ValidityResultType.Banned;
                validityResult.coord = useFloorTileLayer.coord;
                return false;
            }
        }

        // Adjust Terrain Checks pass test
        int mainBuildingMinHeight = -1;

        // It can be void
        List<FloorTileLayer> allCheckableLayers = ReusableData.GetLayerList();
        bool isEntranceExists = false;

        // Entrance Test
        if (tempBuildingInfo.customEntranceDirections.Count > 0) {
            foreach (FloorIntVector2Direction coordDir in tempBuildingInfo.customEntranceDirections) {
                // An entry with an x of int.MinValue is not a real entrance. It is skipped and
                // does not set isEntranceExists.
                if (coordDir.coord.x == int.MinValue) {
                    continue;
                }

                isEntranceExists = true;

                var coord = coordDir.coord;
                if (isFlipped) {
                    coord.Flip();
                }
                coord.Rotate(buildingRotation.ToRotationInt());
                // Entrance offsets, like footprint offsets, are measured from the anchor: the
                // placement layer's coordinate minus the rotation vector.
                coord -= buildingRotation;

                var offsetLayer = floorData.GetLandLayer(useFloorTileLayer.coord + coord);
                if (offsetLayer != null) {
                    // The first entrance layer found sets the base height to its topHeight plus
                    // userHeightOffset; for example, top 8 with offset 2 gives 10. The bridge gap
                    // check uses this value, which stays -1 until it is set.
                    if (mainBuildingMinHeight < 0) {
                        mainBuildingMinHeight = offsetLayer.topHeight + userHeightOffset;
                    }

                    allCheckableLayers.Add(offsetLayer);
                }
            }
        }
        else {
            // Without custom entrances, the placement layer itself is the one entrance checked,
            // and it sets the base height.
            isEntranceExists = true;
            mainBuildingMinHeight = useFloorTileLayer.topHeight + userHeightOffset;
            allCheckableLayers.Add(useFloorTileLayer);
        }

        // Invalid entrance layers are removed, walking backwards so that RemoveAt does not shift
        // unvisited items. A below-water failure is kept when isBypassWaterChecks is set.
        for (int i = allCheckableLayers.Count; i-- > 0;) {
            if (!IsValidBuildingEntranceLayer(player, allCheckableLayers[i], territoryOwnershipRequirementType, isImpermanentOccupyTest, validityResult) && !(isBypassWaterChecks && validityResult.type == ValidityResultType.Entrance_Below_Water)) {
                allCheckableLayers.RemoveAt(i);
            }
        }
        // One surviving entrance is enough. If real entrances exist but none survive, the pooled
        // list is released and false is returned with the most recently recorded entrance failure.
        // If every entry was skipped as a marker, this check passes.
        if (isEntranceExists && allCheckableLayers.Count == 0) {
            ReusableData.Release(allCheckableLayers);
            return false;
        }
        ReusableData.Release(allCheckableLayers);

        // Building-wide requirements are checked once here; per-tile requirements follow in the
        // footprint loop.
        if (Requirement.CheckRequirements(player, tempBuildingInfo.requirements, ref validityResult) == false) {
            return false;
        }

        // Proximity limits apply only between this player's buildings of the same type. Each
        // target offset of each existing building marks every coordinate in a square of radius
        // minDistance whose Distance from it is below minDistance. A minDistance of 0 marks
        // nothing, since a Distance of 0 is not below 0.
        var proximityLimitsInfo = tempBuildingInfo.GetAgeCompInfo<BuildingProximityLimitsDataInfo>(age, EntityDataComponent.TypeID.Building_Proximity_Limits);
        if (proximityLimitsInfo != null) {
            int minDistance = proximityLimitsInfo.minDistance;
            HashSet<FloorIntVector2> restrictedBuildingCoordHash = ReusableData.GetCoordHash();

            if (player.buildingsDict.TryGetValue(buildingTypeId, out List<Building> buildingList)) {
                foreach (var building in buildingList) {
                    foreach (var targetOffset in proximityLimitsInfo.targetOffsets) {
                        var offset = targetOffset;
                        if (building.isFlipped) {
                            offset.Flip();
                        }
                        offset = FloorIntVector2.Rotate(offset, building.occupierData.rotation);
                        var coord = building.occupierData.mainBaseLayer.coord + offset;
                        for (int xc = -minDistance; xc <= minDistance; xc++) {
                            for (int yc = -minDistance; yc <= minDistance; yc++) {
                                var newCoord = new FloorIntVector2(coord.x + xc, coord.y + yc);
                                if (FloorIntVector2.Distance(coord, newCoord) < minDistance) {
                                    restrictedBuildingCoordHash.Add(newCoord);
                                }
                            }
                        }
                    }
                }
            }

            // The new building's target offsets use the same flip, rotate and anchor transform.
            // Landing on any marked coordinate fails and puts the building type in
            // pluralBuildingId. The pooled hash is released on both paths.
            foreach (var targetOffset in proximityLimitsInfo.targetOffsets) {
                var offset = targetOffset;
                if (isFlipped) {
                    offset.Flip();
                }
                offset = FloorIntVector2.Rotate(offset, buildingRotation);
                var coord = useFloorTileLayer.coord - buildingRotation + offset;
                if (restrictedBuildingCoordHash.Contains(coord)) {
                    validityResult.type = ValidityResultType.Proximity_Limits_Too_Close;
                    validityResult.pluralBuildingId = buildingTypeId;
                    ReusableData.Release(restrictedBuildingCoordHash);
                    return false;
                }
            }

            ReusableData.Release(restrictedBuildingCoordHash);
        }

        // Attacking military buildings other than beach landings must have their first target
        // location allowed. A non-empty availableMilitaryCoordHash acts as an allow list. When it
        // is empty, bannedMilitaryCoordBuildingUIdDict acts as a block list instead.
        if (buildingTypeId.IsAttackingMilitaryBuilding() && buildingTypeId != BuildingID.Harbour_Beach_Landing) {
            var militaryInfo = tempBuildingInfo.GetAgeCompInfo<BuildingMilitaryDataInfo>(age, EntityDataComponent.TypeID.Building_Military);
            // This target coordinate adds the reversed rotation vector instead of subtracting it.
            // It needs the age's military info to have at least one target location.
            var coord = useFloorTileLayer.coord + FloorIntVector2.Reverse(buildingRotation) + FloorIntVector2.Rotate(militaryInfo.targetLocations[0].coord, buildingRotation);

            if (player.availableMilitaryCoordHash.Count > 0) {
                if (!player.availableMilitaryCoordHash.Contains(coord)) {
                    validityResult.type = ValidityResultType.Military_Distance;
                    return false;
                }
            }
            else {
                if (player.bannedMilitaryCoordBuildingUIdDict.ContainsKey(coord)) {
                    validityResult.type = ValidityResultType.Military_Distance;
                    return false;
                }
            }
        }

        int baseOffsetCount = tempBuildingInfo.baseOffsets.Count;
        // tempLayers and tempCoordHash collect the footprint layers that have no terrain-type
        // requirement. The AI neighbour check and the pathfinder below read them.
        tempLayers.Clear();
        tempCoordHash.Clear();
        for (int i = 0; i < baseOffsetCount; i++) {
            BuildingBaseOffset baseOffset = tempBuildingInfo.baseOffsets[i];

            var offsetCoord = baseOffset.coord;
            if (isFlipped) {
                offsetCoord.Flip();
            }
            offsetCoord.Rotate(buildingRotation.ToRotationInt());
            offsetCoord -= buildingRotation;

            FloorTileLayer checkLayer = null;

            tempTerrainRequirements.Clear();
            tempRequirements.Clear();
            // A Mountain_Mine_Occupier requirement lifts the unoccupied rule for this offset. It
            // also rewrites the requirement's targetId to the age's integer value unless that
            // targetId is 255. Terrain_Type requirements are collected apart from the rest.
            bool doesNeedUnOccupied = baseOffset.doesNeedUnoccupied;
            foreach (var updatedReq in baseOffset.requirements) {
                if (updatedReq.type == Requirement.Type.Terrain_Type) {
                    tempTerrainRequirements.Add(updatedReq);
                }
                else {
                    tempRequirements.Add(updatedReq);
                }

                if (updatedReq.type == Requirement.Type.Mountain_Mine_Occupier) {
                    if (updatedReq.targetId != 255) {
                        updatedReq.targetId = (int)age;
                    }
                    doesNeedUnOccupied = false;
                }
            }

            var newCoord = useFloorTileLayer.coord + offsetCoord;
            if (player.ai2 != null) {
                // The AI's per-type reservations can block any footprint coordinate, not only the
                // placement layer.
                if (player.ai2.IsCoordReservationBlocking(newCoord, buildingTypeId)) {
                    validityResult.type = ValidityResultType.Banned;
                    validityResult.coord = newCoord;
                    return false;
                }
            }

            checkLayer = floorData.GetLandLayer(newCoord);
            // A footprint coordinate with no land layer means part of the building would be off
            // the map.
            if (checkLayer == null) {
                validityResult.type = ValidityResultType.Off_Map;
                return false;
            }

            // Offsets without a terrain requirement get the default land and not-mud requirements.
            // If such an offset has a non-negative heightOccupation above a positive upper leeway,
            // it fails: heightOccupation 4 against leeway 3 fails, while a leeway of 0 is not
            // checked.
            if (tempTerrainRequirements.Count == 0) {
                tempLayers.Add(checkLayer);
                tempCoordHash.Add(checkLayer.coord);
                tempRequirements.Add(defaultBuildingLandReq);
                tempRequirements.Add(defaultBuildingIsNotMudReq);

                if (baseOffset.heightOccupation >= 0 && baseOffset.heightOccupation > checkLayer.upperHeightLeeway && checkLayer.upperHeightLeeway > 0) {
                    validityResult.type = ValidityResultType.Building_Blocked_Above;
                    validityResult.coord = checkLayer.coord;
                    return false;
                }
            }
            else {
                // A terrain requirement for LAND still excludes mud. For offsets that must be
                // unoccupied, the top water layer must have no occupier and no soft occupier
                // unless water checks are bypassed. The reported uid is the occupier's, or else
                // the first soft occupier's.
                if (tempTerrainRequirements.Exists(_req => _req.type == Requirement.Type.Terrain_Type && _req.targetId == (int)FloorTileLayer.Type.LAND)) {
                    tempRequirements.Add(defaultBuildingIsNotMudReq);
                }

                var waterLayerCheck = floorData.GetTopWaterLayer(newCoord);
                if (!isBypassWaterChecks && doesNeedUnOccupied && waterLayerCheck.IsOccupiedIncSoft()) {
                    if (waterLayerCheck.occupier != null) {
                        validityResult.type = ValidityResultType.Tile_Occupied;
                        validityResult.coord = waterLayerCheck.coord;
                        validityResult.entityUId = waterLayerCheck.occupier.uid;
                        return false;
                    }
                    else {
                        if (waterLayerCheck.softOccupiers.Count > 0) {
                            validityResult.type = ValidityResultType.Tile_Occupied;
                            validityResult.coord = waterLayerCheck.coord;
                            validityResult.entityUId = waterLayerCheck.softOccupiers[0].uid;
                            return false;
                        }
                    }
                }

                // All of the offset's own requirements, terrain ones included, are appended for
                // the final CheckRequirements call.
                tempRequirements.AddRange(baseOffset.requirements);
            }

            // isOwnedTerritoryRequired takes effect only under PlayerOwnerOnly and only once the
            // player owns at least one building. A player with no buildings can therefore place
            // outside its territory.
            if (baseOffset.isOwnedTerritoryRequired) {
                if (territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwnerOnly && player.buildings.Count > 0 && checkLayer != null && checkLayer.parentTile.owner != player) {
                    validityResult.type = ValidityResultType.Outside_Territory;
                    return false;
                }
            }

            // PlayerOwnerOrUnowned is checked on every offset, whether or not
            // isOwnedTerritoryRequired is set. Another player's tile fails, while an unowned one
            // passes.
            if (territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned && checkLayer.parentTile.owner != player && checkLayer.parentTile.owner != null) {
                validityResult.type = ValidityResultType.Outside_Territory;
                return false;
            }

            if (checkLayer == null) {
                validityResult.type = ValidityResultType.Off_Map;
                return false;
            }

            // Land Occupiable
            if (doesNeedUnOccupied) {
                // A prepared-occupied layer counts as occupied.
                bool isOccupied = checkLayer.IsOccupied();
                if (!isOccupied) {
                    if (checkLayer.IsPreparedOccupied()) {
                        isOccupied = true;
                    }
                }

                if (isOccupied) {
                    // The occupier is tolerated only when this is an impermanent test and the
                    // occupier is a natural resource or a tree. Every other occupied case goes on
                    // to the platform-track match.
                    if ((isImpermanentOccupyTest && checkLayer.occupier != null && (checkLayer.occupier.type == EntityInfo.Type.NATURAL_RESOURCE || checkLayer.occupier is Tree)) == false || isImpermanentOccupyTest == false) {
                        bool isMatching = false;
                        // A platform-track offset may sit on an existing Train_Station_Platform
                        // track when that track's rotation is in any entry's dirHash. The first
                        // such entry sets resultHeight to its layer's avgUpperHeight plus 2; for
                        // example, 14 gives 16.
                        if (baseOffset.isPlatformTrack) {
                            if (matchTrackLayerDirs != null) {
                                foreach (var item in matchTrackLayerDirs) {
                                    if (checkLayer.HasOccupier(out Track track)) {
                                        if (track.typeId == TrackID.Train_Station_Platform) {
                                            if (item.dirHash.Contains(track.occupierData.rotation)) {
                                                isMatching = true;
                                                validityResult.resultHeight = item.layer.avgUpperHeight + 2;

                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Without a match the tile counts as occupied. entityUId is -1 when only a
                        // prepared occupation blocked it.
                        if (isMatching == false) {
                            validityResult.type = ValidityResultType.Tile_Occupied;
                            validityResult.coord = checkLayer.coord;
                            validityResult.entityUId = checkLayer.occupier != null ? checkLayer.occupier.uid : -1;
                            return false;
                        }
                    }
                }
            }

            // isMatchBuilding offsets take resultHeight from the match building's main base layer,
            // replacing any platform height set earlier in the loop.
            if (baseOffset.isMatchBuilding) {
                if (matchBuilding != null) {
                    validityResult.resultHeight = matchBuilding.occupierData.mainBaseLayer.avgUpperHeight;
                    Debug.LogFormat("MATCH! - validityResult.resultHeight: {0}", validityResult.resultHeight);
                }
            }

            // Any land route on a footprint layer blocks the offset, and its route type is
            // reported.
            if (checkLayer.HasAnyLandRoutes()) {
                validityResult.type = ValidityResultType.Tile_Occupied;
                validityResult.coord = checkLayer.coord;
                validityResult.landRouteTypeId = checkLayer.landRouteTypeId;
                return false;
            }

            // Land is too steep
            if (checkLayer.maxSlope > FloorData.maxPathSlope) {
                if (tempRequirements.Count == 0) {
                    validityResult.type = ValidityResultType.Too_Steep;
                    return false;
                }
            }

            // A supported bridge on the layer above blocks the tile outright. Under an unsupported
            // bridge, the gap is the bridge layer's avgUpperHeight minus mainBuildingMinHeight.
            // For example, 12 minus 8 gives 4, so a heightOccupation of 5 fails and 4 passes.
            if (checkLayer.layerAbove != null && checkLayer.layerAbove.HasBridge(out var bridge)) {
                if (bridge.isSupported) {
                    validityResult.type = ValidityResultType.Tile_Occupied;
                    return false;
                }
                else {
                    int heightGap = checkLayer.layerAbove.avgUpperHeight - mainBuildingMinHeight;
                    if (baseOffset.heightOccupation > heightGap) {
                        validityResult.type = ValidityResultType.Tile_Not_Enough_Height_Leeway;
                        return false;
                    }
                }
            }

            // This must be last, as it starts creating building entrances!
            if (Requirement.CheckRequirements(player, checkLayer, tempRequirements, ref validityResult) == false) {
                return false;
            }
        }

        // This applies to AI players under PlayerOwnerOnly when the building is not the
        // headquarters. An empty, road-free placement layer then needs at least one neighbour that
        // is also a recorded footprint layer, has no occupier, is owned by the player and has no
        // road.
        if (player.ai2 != null && territoryOwnershipRequirementType == TerritoryOwnershipRequirementType.PlayerOwnerOnly) {
            if (buildingTypeId != BuildingID.Headquarters) {
                if (useFloorTileLayer.occupier == null && useFloorTileLayer.GetRoadCount() == 0) {
                    var mainLayerNeighbours = useFloorTileLayer.GetNeighbours();
                    int i = mainLayerNeighbours.Count;

                    bool isAnyNeighbourMatch = false;
                    // Neighbours are scanned from the last one down, stopping at the first match.
                    while (--i >= 0 && isAnyNeighbourMatch == false) {
                        var neighbour = mainLayerNeighbours[i];
                        bool isNeighbourInBuilding = false;
                        foreach (var item in tempLayers) {
                            if (item.coord == neighbour.coord) {
                                isNeighbourInBuilding = true;
                                break;
                            }
                        }

                        if (isNeighbourInBuilding && neighbour.occupier == null && neighbour.parentTile.owner == player && neighbour.GetRoadCount() <= 0) {
                            isAnyNeighbourMatch = true;
                        }
                    }

                    if (isAnyNeighbourMatch == false) {
                        validityResult.type = ValidityResultType.No_Path_Can_Be_Made;
                        return false;
                    }
                }
            }
        }

        // The same leveling check that CreateBuilding applies runs here with the caller's player
        // and match data. A failure that sets no type reports Cannot_Adjust_Tiles.
        if (floorData.CanAdjustHeightForBuilding(player, tempBuildingInfo, useFloorTileLayer, buildingRotation, isFlipped, userHeightOffset, matchTrackLayerDirs, matchBuilding, ref validityResult) == false) {
            if (validityResult.type == ValidityResultType.None) {
                validityResult.type = ValidityResultType.Cannot_Adjust_Tiles;
            }

            return false;
        }

        // Short-circuit path check
        if (player.ai2 != null && shouldCheckPath && buildingTypeId != BuildingID.Headquarters) {
            // For an AI player with shouldCheckPath, an empty, road-free placement layer fails if
            // CalculateNearestAvailablePath returns no layers. The call is given 12 and the
            // footprint coordinates in tempCoordHash.
            if (useFloorTileLayer.occupier == null && useFloorTileLayer.GetRoadCount() == 0) {
                var pathLayers = FloorTileLayerPathfinder.CalculateNearestAvailablePath(player, player.ai2, useFloorTileLayer, 12, tempCoordHash);
                if (pathLayers.Count == 0) {
                    validityResult.type = ValidityResultType.No_Path_Can_Be_Made;
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Requires the tiles two steps away in every direction from the flag layer and from each
    /// footprint coordinate to exist and be owned by the player. For example, direction (1,0) from
    /// (4,4) tests (6,4); the tiles one step away are not tested. Overwrites tempBuildingInfo,
    /// tempLayers and tempCoordHash.
    /// </summary>
    public bool IsValidBuildingPositionInRelationToBorder(Player player, FloorTileLayer flagFloorTileLayer, BuildingID buildingTypeId, Age age, FloorIntVector2 buildingRotation, bool isFlipped) {
        tempBuildingInfo = buildingTypeId.ToInfo();

        foreach (var dir in FloorIntVector2.GetDirections()) {
            var offset = flagFloorTileLayer.coord + (dir * 2);
            var offsetLayer = floorData.GetLandLayer(offset);
            if (offsetLayer == null) {
                return false;
            }

            if (offsetLayer.parentTile.owner != player) {
                return false;
            }
        }

        int baseOffsetCount = tempBuildingInfo.baseOffsets.Count;
        tempLayers.Clear();
        tempCoordHash.Clear();
        for (int i = 0; i < baseOffsetCount; i++) {
            BuildingBaseOffset baseOffset = tempBuildingInfo.baseOffsets[i];
            var offsetCoord = baseOffset.coord;
            if (isFlipped) {
                offsetCoord.Flip();
            }
            offsetCoord.Rotate(buildingRotation.ToRotationInt());
            // Footprint coordinates use the same flip, rotate and anchor transform as
            // IsValidBuildingPosition, with the flag layer standing in as the placement layer.
            offsetCoord -= buildingRotation;

            var newCoord = flagFloorTileLayer.coord + offsetCoord;

            foreach (var dir in FloorIntVector2.GetDirections()) {
                var offset = newCoord + (dir * 2);
                var offsetLayer = floorData.GetLandLayer(offset);
                if (offsetLayer == null) {
                    return false;
                }

                if (offsetLayer.parentTile.owner != player) {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Runs the shared entity teardown first, then removes the building from its owner. Only
    /// buildings owned by Player.noone are also taken out of unownedBuildings. Always returns true.
    /// </summary>
    public bool DestroyBuilding(Building building) {
        OnEntityDestroyed(building);

        building.ownerData.owner.OnRemoveBuilding(building);

        if (building.ownerData.owner == Player.noone) {
            unownedBuildings.Remove(building);
        }

        return true;
    }

    /// <summary>
    /// DestroyBuilding removes entries from this list again when the owner is Player.noone.
    /// </summary>
    public void AddUnownedBuilding(Building building) {
        unownedBuildings.Add(building);
    }

    /// <summary>
    /// Adds to unownedStructures only; CreateStructure adds to the structures list separately.
    /// </summary>
    public void AddUnownedStructure(Structure structure) {
        unownedStructures.Add(structure);
    }

    /// <summary>
    /// Creates and initializes the structure, flattens the terrain under it when its info requires
    /// flat ground, and registers it in structures. It then runs priority clearance on the
    /// structure's extra base layers. CreateAdditionalBuildingStructures calls it for piers with
    /// the default rotation.
    /// </summary>
    public Structure CreateStructure(StructureID typeId, FloorTileLayer floorTileLayer, FloorIntVector2 rotation, Player owner, Building parentBuilding) {
        var structureInfo = typeId.ToInfo();

        Structure structure = CreateEntity<Structure>(structureInfo, (byte)typeId);
        structure.OnCreation(owner, parentBuilding, floorTileLayer, rotation);

        if (structureInfo.isRequiresFlat) {
            // The adjusted-layer list comes from the pool and is released right after leveling.
            List<FloorTileLayer> adjustedLayers = ReusableData.GetLayerList();
            floorData.AdjustTerrainForDeployingStructures(owner, structureInfo.baseOffsets, false, rotation, floorTileLayer, false, false, 0, out var upHeight, ref adjustedLayers);
            ReusableData.Release(adjustedLayers);
        }

        this.structures.Add(structure);

        // structure.occupierData may be null here
        if (structure.occupierData != null) {
            // Clear all wood structures here.
            foreach (var tempFloorTile in structure.occupierData.additionalBaseLayers) {
                owner.CheckPriorityLayerClearance(tempFloorTile);
            }
        }

        return structure;
    }

    /// <summary>
    /// Unlike DestroyBuilding, the structure leaves the structures list before the shared teardown
    /// runs. Always returns true.
    /// </summary>
    public bool DestroyStructure(Structure structure) {
        structures.Remove(structure);
        OnEntityDestroyed(structure);

        return true;
    }
}
