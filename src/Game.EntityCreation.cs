/*
 * Validates and creates the entities that live on the tile grid, such as structures, tracks,
 * trains, items, flora, natural resources, ice and projectiles, and checks whether a tile side may
 * be sculpted. The validity checks take a ValidityResult by reference, reset it first, and stop at
 * the first rule that fails, recording a failure type and sometimes the coordinate and blocking
 * entity uid; flora placement instead returns an EntityDeployResult. Creation follows one pattern:
 * CreateEntity builds the entity from a byte type id, its OnCreation places it, and most kinds are
 * then added to a collection on the game. Each Destroy method removes the entity from that
 * collection before calling OnEntityDestroyed. Several checks reuse shared scratch collections
 * (tempRequirements, tempOccupierUIdCountDict, sculptingCorners and ReusableData pools), so their
 * contents are overwritten on every call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Game{    

    #region validity functions

    /*
    Determines if the position is valid for a structure
    @player: Territory owner of position specified
    @structureTypeId: The structure to build
    @parentBuilding: Stacking building source
    @mainFloorTileLayer: Position of main base tile in layer form
    @structureRotation: Rotation of the structure
    @validityResult: Stores results of validity check
    @bannedCoordsHash: Banned coordinates that cannot be built on
    */
    public bool IsValidStructurePosition(Player player,
        StructureID structureTypeId, Building parentBuilding,
        FloorTileLayer mainFloorTileLayer,
         FloorIntVector2 structureRotation, bool isFirst, ref ValidityResult validityResult,
        HashSet<FloorIntVector2> bannedCoordsHash = null)
    {
        // Clears what an earlier call left so that only this call's outcome is reported. Each
        // failure below sets a type and returns false, so the caller sees the first failed rule
        // only.
        validityResult.Reset();

        //verifies ownership
        if (mainFloorTileLayer.parentTile.owner != player)
        {
            // The main tile's owner is checked before the footprint loop, so a foreign main tile
            // fails even when every offset tile would pass.
            validityResult.type = ValidityResultType.Outside_Territory;
            return false;
        }

        StructureInfo structureInfo = structureTypeId.ToInfo();

        // Each base offset is one tile of the structure's footprint, given relative to the main
        // tile; the loop below runs every rule once per footprint tile.
        int baseOffsetLength = structureInfo.baseOffsets.Count;
        
        //amount of structures in the area - for validity checks
        int structuresInArea = 0;
        
        for (int i = 0; i < baseOffsetLength; i++)
        {
            BuildingBaseOffset offset = structureInfo.baseOffsets[i];
            // The offset is defined for the unrotated footprint, so it is turned to the
            // structure's facing before being added to the main coordinate.
            FloorIntVector2 offsetCoord = FloorIntVector2.Rotate(offset.coord, structureRotation.ToRotationInt());

            FloorTileLayer offsetTileLayer = null;

            //generate requirements
            List<Requirement> requirements = tempRequirements;
            // The shared tempRequirements list is reused rather than allocated and must be cleared
            // for each offset, or the previous tile's requirements would also be checked here.
            // Non-terrain requirements are copied in first; the terrain rule depends on the branch
            // below.
            requirements.Clear();

            //Check for if structures can be built on water
            var terrainTypeReqs = offset.requirements.FindAll(_req => _req.type == Requirement.Type.Terrain_Type);

            //if the constructed water structure has any specified terrain requirements, use that. 
            requirements.AddRange(offset.requirements.FindAll(_req => _req.type != Requirement.Type.Terrain_Type));
            
            //if do not have terrain requirements..
            if (terrainTypeReqs.Count == 0)
            {
                //get land layer from all land layers
                offsetTileLayer = floorData.GetLandLayer(mainFloorTileLayer.coord + offsetCoord);
                
                //terrain check for structures that are no on stack
                if (player.buildings.Count > 0 && offsetTileLayer != null
                    && (offsetTileLayer.parentTile.owner != player))
                {
                    // Land offsets on a tile owned by someone else fail. The check is skipped
                    // while the player owns no buildings, and when no land layer exists, which
                    // fails later as Off_Map. A LAND Terrain_Type requirement is then added,
                    // taking its amount from any IsTerrainCategory requirement, or 0 when there is
                    // none.
                    validityResult.type = ValidityResultType.Outside_Territory;
                    return false;
                }

                //find the terrain category req
                Requirement terrainReq = offset.requirements.Find(_req => _req.type == Requirement.Type.IsTerrainCategory);
                
                //could be null when dealing with structures that are "stacked" like the super building.
                //set to land by default only for normal structures
                requirements.Add(new Requirement()
                {
                    type = Requirement.Type.Terrain_Type,
                    targetId = (int)FloorTileLayer.Type.LAND,
                    amount = terrainReq != null ? terrainReq.amount : 0
                });
            }
            else
            {
                // Offsets that declare their own Terrain_Type requirements use the layer below sea
                // level plus one instead of the land layer, and no default LAND requirement is
                // added; the offset's own terrain entries govern the check.
                offsetTileLayer = floorData.GetFloorTileLayerBelow(mainFloorTileLayer.coord + offsetCoord,
                    FloorData.seaLevel + 1);
                requirements.AddRange(offset.requirements);
            }

            // Counts footprint tiles that touch a matching structure, meaning the same structure
            // type with the same parentBuilding, either built or prepared. The break allows at
            // most one count per offset, so the count measures footprint tiles with a match, not
            // the number of matching neighbours. For example, a two-tile footprint where each tile
            // borders two matches gives 2.
            if (structureInfo.minimumNeighbours > 0 && offsetTileLayer != null)
            {
                List<FloorTileLayer> offsetNeighbours = offsetTileLayer.GetNeighbours();
    
                int offsetNeighboursLength = offsetNeighbours.Count;
                for (int j = 0; j < offsetNeighboursLength; j++)
                {
                    FloorTileLayer offsetNeighbour = offsetNeighbours[j];

                    if (offsetNeighbour.occupier != null && offsetNeighbour.occupier.Is(structureInfo.typeId))
                    {
                        // A built structure of the same type that belongs to a different parent
                        // building does not count, and the search moves on to the next neighbour.
                        if (((Structure) offsetNeighbour.occupier).parentBuilding != parentBuilding)
                        {
                            continue;
                        }
                        structuresInArea++;
                        break;
                    }
                    else if (offsetNeighbour.preparedOccupier != null && offsetNeighbour.preparedOccupier.Is(structureInfo.typeId) &&
                             ((Structure) offsetNeighbour.preparedOccupier).parentBuilding == parentBuilding)
                    {
                        structuresInArea++;
                        break;
                      
                    }
                }
            }
            // A pier needs at least one tile neighbouring the main tile that has a PIER layer. The
            // test uses the main tile rather than the offset tile, so every iteration of the loop
            // gives the same answer.
            if (structureTypeId == StructureID.Pier)
            {
                //assume we dont have a pier below in the land
                bool hasPierTypeBelow = false;
                //get all of the tiles. 
                List<FloorTile> floorTiles = floorData.GetNeighbouringFloorTiles(mainFloorTileLayer.parentTile);
                
                
                //iterate through all tiles below
                for (int j = floorTiles.Count; j-- > 0;)
                {
                    // One neighbouring tile with a pier layer is enough, so the scan stops at the
                    // first match.
                    if (floorTiles[j].HasLayer(FloorTileLayer.Type.PIER))
                    {
                        //check if the layer of this landlayer from the floortile of this coordinate contains a pier type
                        hasPierTypeBelow = true;
                        break;
                    }
                }

                //if no pier above or below, then cannot place
                if (!hasPierTypeBelow)
                {
                    validityResult.type = ValidityResultType.No_Adjacent_Pier;
                    return false;
                }
            }
            
            
            //no designated layer existss
            if (offsetTileLayer == null)
            {
                // No layer exists at this offset. This check comes after the neighbour and pier
                // checks, which therefore have to tolerate a null offset layer.
                validityResult.type = ValidityResultType.Off_Map;
                return false;
            }
            //check if anything there occupies the ground
            if (offsetTileLayer.IsOccupied())
            {
                // A built occupier blocks the tile. Its coordinate and uid are reported so the
                // caller can identify the blocking entity.
                validityResult.type = ValidityResultType.Tile_Occupied;
                validityResult.coord = offsetTileLayer.coord;
                validityResult.entityUId = offsetTileLayer.occupier.uid;
                return false;
            }
            
            //second check for prepared occupier, where previous checks for built occupier does not return true
            if (offsetTileLayer.IsPreparedOccupied())
            {
                // A prepared occupier blocks the tile as well. There is no built entity to report,
                // so entityUId is -1.
                validityResult.type = ValidityResultType.Tile_Occupied;
                validityResult.coord = offsetTileLayer.coord;
                validityResult.entityUId = -1;
                return false;
            }
            if (offsetTileLayer.HasAnyLandRoutes())
            {
                // Roads or paths on the tile also block it. Only the coordinate is set; entityUId
                // keeps the value Reset gave it.
                validityResult.type = ValidityResultType.Tile_Occupied;
                validityResult.coord = offsetTileLayer.coord;
                return false;
            }
            // Because structuresInArea adds up across offsets, a structure needing exactly one
            // neighbour fails on the first iteration unless that first offset already borders a
            // match. Once the count reaches 1, later offsets pass this check. isFirst skips the
            // adjacency rule entirely.
            if (!(isFirst) && (structuresInArea < structureInfo.minimumNeighbours && structureInfo.minimumNeighbours == 1))
            {
                validityResult.type = ValidityResultType.No_Adjacent_Structure;
                return false;
            }

            // CheckRequirements fills validityResult itself on failure, so no type is set here.
            if (!Requirement.CheckRequirements(player, offsetTileLayer, requirements, ref validityResult))
            {
                return false;
            }
            
            //banned coords hash is to check if the coorinate has already been used by another base offset, not to place on at all
            if (bannedCoordsHash != null && bannedCoordsHash.Contains(offsetTileLayer.coord))
            {
                // The result type is not set on this path, so it keeps the value Reset gave it.
                return false;
            }
        }

        // A final check on the total for structures that need several neighbours. For example,
        // with minimumNeighbours 3 and only two footprint tiles touching a match, the result is
        // Not_Enough_Adjacent_Structures; with minimumNeighbours 1 it is No_Adjacent_Structure.
        if (!isFirst && structuresInArea < structureInfo.minimumNeighbours)
        {
            if (structureInfo.minimumNeighbours == 1)
            {
                validityResult.type = ValidityResultType.No_Adjacent_Structure;
                return false;
            }
            else
            {
                validityResult.type = ValidityResultType.Not_Enough_Adjacent_Structures;
                return false;
            }
        }

        return true;
    }
    #endregion validity functions

    #region utility creation
    /// <summary>
    /// Creates a unit facing the same way as the building that produced it, or north when there is
    /// no building. Unlike most creators here, it adds the unit to no collection on the game.
    /// </summary>
    public Unit CreateUnit(UnitID typeId, FloorTileLayer layer, Player owner, Building creationBuilding, int buildingUnitId)
    {
        Unit unit = CreateEntity<Unit>((byte)typeId);
        FloorIntVector2 rotation = FloorIntVector2.NORTH;
        if(creationBuilding != null)
        {
            rotation = creationBuilding.occupierData.rotation;
        }
        unit.OnCreation(owner, layer, rotation, buildingUnitId);
        return unit;
    }

    public void DestroyUnit(Unit unit)
    {
        // The owner is notified before the generic destruction, while the unit's owner data is
        // still available.
        unit.ownerData.owner.OnDestroyUnit(unit);
        OnEntityDestroyed(unit);
    }
    #endregion utility creation

    #region track


    /// <summary>
    /// Checks each footprint tile of a track against water, fog, route, height, occupancy and
    /// bridge clearance rules, then checks whether the terrain can be adjusted to the proposed
    /// height.
    /// </summary>
    public bool IsValidTrackPosition(Player player, TrackID trackTypeId, FloorIntVector2 rotation,
        Track sourceTrack, int proposedHeight, FloorTileLayer mainBaseLayer, bool isBypassLayerAdjustments,
        ref ValidityResult validityResult)
    {
        validityResult.Reset();
        TrackInfo trackInfo = trackTypeId.ToInfo();

        int baseOffsetLength = trackInfo.baseOffsets.Count;

        //if the source track already has a track occupying it's tile, then we dont want to allow multple tracks occupied

        int pathCount = 0;
        //we need to check if the source track is located on an existing structure.
        if (sourceTrack != null)
        {
            // If the source track ends on a tile with a road or path, the count starts at 1, so
            // any route tile in the new footprint fails the crossing rule below.
            if (sourceTrack.GetEndLayer().HasAnyLandRoutes())
            {
                pathCount = 1;    
            }
        }
        for (int i = 0; i < baseOffsetLength; i++)
        {
            FloorIntVector2 offsetCoord = trackInfo.baseOffsets[i].coord;
            // The offset is turned to the track's rotation before being added to the main base
            // coordinate.
            offsetCoord.Rotate(rotation.ToRotationInt());

            //if we have a tile that is occupied, then set false
            FloorTile offsetTile = floorData.GetFloorTile(mainBaseLayer.coord + offsetCoord);

            // Footprint tiles that fall off the map are skipped here rather than failing.
            if (offsetTile != null)
            {
                FloorTileLayer offsetLayer = offsetTile.GetLandLayer();

                if (offsetLayer.IsFullyBelowSeaLevel())
                {
                    validityResult.type = ValidityResultType.Below_Water;
                    return false;
                }

                // A tile whose fog state for this player is NONE rejects the track.
                if (offsetLayer.parentTile.GetFogOfWar(player) == FloorTile.FogOfWar.NONE)
                {
                    validityResult.type = ValidityResultType.Outside_Fog_Of_War;
                    return false;
                }
                
                //increment path count
                if (offsetLayer.HasAnyLandRoutes())
                {
                    // At most one route tile is allowed across the source end and the footprint
                    // combined. For example, a footprint crossing two road tiles reaches 2 and
                    // fails.
                    pathCount++;
                    if (pathCount > 1)
                    {                        
                        validityResult.type =  ValidityResultType.Track_Cannot_Cross_Multiple_Road_Path_Tiles;
                        return false;
                    }
                }
                
                // The track height may not be lower than the layer's average lower height.
                if (proposedHeight < offsetLayer.avgLowerHeight)
                {
                    validityResult.type = ValidityResultType.Cannot_Adjust_Tiles;
                    return false;
                }
                // When the layer refuses a track, the blocking uid is reported if there is an
                // occupier, and -1 otherwise.
                if (!offsetLayer.CanPlaceTrack())
                {
                    validityResult.type = ValidityResultType.Tile_Occupied;
                    validityResult.entityUId = offsetLayer.occupier != null ? offsetLayer.occupier.uid : -1;
                    return false;
                }

                Bridge existingBridge;
                // A bridge on the layer above blocks the track when it is supported. Otherwise the
                // track must leave enough clearance beneath it. For example, a bridge upper height
                // of 10, a proposed height of 7 and a required leeway of 4 leave a gap of 3 and
                // fail.
                if (offsetLayer.layerAbove != null && offsetLayer.layerAbove.HasBridge(out existingBridge))
                {
                    if (existingBridge.isSupported)
                    {
                        validityResult.type = ValidityResultType.Tile_Occupied;
                        return false;
                    }

                    if (offsetLayer.layerAbove.avgUpperHeight - proposedHeight < codex.globalInfo.trackHeightLeewayNeeded)
                    {
                        validityResult.type = ValidityResultType.Tile_Not_Enough_Height_Leeway;
                        return false;
                    }
                }
            }
        }

        // The height adjustment check can be bypassed by the caller. When it runs, it may write
        // its own failure into validityResult.
        if (!isBypassLayerAdjustments && !floorData.CanAdjustHeightForTrack(player, trackInfo, proposedHeight,
                mainBaseLayer, rotation, ref validityResult))
        {
            return false;
        }

        return true;
    }

    /*
    @player: The player that initilaizes this track
    @trackTypeId: The Track type to create
    @floorTileLayer: the initial floorTileLayer to build on
    @rotation: Rotation of this structure
    @sourceTrack: The track that this is built next to
    */
    public Track CreateTrack(TrackID trackTypeId, 
        Player player, 
        FloorTileLayer floorTileLayer,
        FloorIntVector2 rotation, 
        int height,
        TrackLandMode trackLandMode,
        Track sourceTrack,
        List<FloorTileLayer> bridgeAdditionalLayers = null)
    { 
        // Gathers the layers that support the track, applies any terrain height changes, creates
        // the track, tells neighbouring bridges about it, and registers it.
        TrackInfo trackInfo = trackTypeId.ToInfo();
        List<FloorTileLayer> supportingLayers = new List<FloorTileLayer>();

        //if we are not building a bridge
        int amountOfLayers;
        // In land mode, the land layer under each on-map footprint tile supports the track; tiles
        // off the map are left out.
        if (trackLandMode == TrackLandMode.Land)
        {
            amountOfLayers = trackInfo.baseOffsets.Count;

            //this iterates through all of the offsets, adding all the supporting layers into the list
            for (int i = 0; i < amountOfLayers; i++)
            {
                FloorIntVector2 offsetCoord = trackInfo.baseOffsets[i].coord;
                offsetCoord.Rotate(rotation.ToRotationInt());

                FloorTile offsetTile = floorData.GetFloorTile(floorTileLayer.coord + offsetCoord);

                if (offsetTile != null)
                {
                    FloorTileLayer offsetLayer = offsetTile.GetLandLayer();
                    supportingLayers.Add(offsetLayer);
                }
            }

            // The height adjustment check is run again into the shared temp result only to collect
            // its layer adjustments; its return value is ignored here.
            ReusableData.tempValidityResult.Reset();

            floorData.CanAdjustHeightForTrack(player, trackInfo, height, floorTileLayer,
                rotation, ref ReusableData.tempValidityResult);

            amountOfLayers = ReusableData.tempValidityResult.layerAdjustments.Count;
            // Every adjustment is marked to bypass verification and applied, walking the list from
            // the end.
            while(amountOfLayers-- > 0)
            {
                ReusableData.tempValidityResult.layerAdjustments[amountOfLayers].isBypassVerify = true;
                
                ReusableData.tempValidityResult.layerAdjustments[amountOfLayers].ApplyAdjustment(false);
            }
        }

        //when the type is bridge, then we already determined it during creation
        else if (bridgeAdditionalLayers != null)
        {
            // In the other modes the caller supplies the supporting layers. When none are given,
            // the track is created with an empty supporting list.
            foreach (var layer in bridgeAdditionalLayers)
            {
                supportingLayers.Add(layer);
            }
        }
        // OnCreation receives the supporting layers gathered above.
        Track track = CreateEntity<Track>((byte)trackTypeId);
        track.OnCreation(player, floorTileLayer, height, rotation, sourceTrack, supportingLayers);

        //make sure that bridges are accurate to each other on the connection, allows bridges to connect to the side of other bridges
        if (floorTileLayer.type == FloorTileLayer.Type.BRIDGE)
        {
            // On a bridge layer, the bridges under the tracks connected at the local north and
            // south ends are sent a BridgeNeighbourUpdated event so they can match this bridge.
            Track neighbourTrack1 = track.GetTrackNeighbourByLocalConnection(FloorIntVector2.NORTH);
            Bridge neighbourBridge1;
            if (neighbourTrack1 != null && neighbourTrack1.occupierData.mainBaseLayer.HasBridge(out neighbourBridge1))
            {
                neighbourBridge1.AddEvent(EntityEvent.Type.BridgeNeighbourUpdated, 0);
            }
            
            Track neighbourTrack2 = track.GetTrackNeighbourByLocalConnection(FloorIntVector2.SOUTH);
            Bridge neighbourBridge2;
            if (neighbourTrack2 != null && neighbourTrack2.occupierData.mainBaseLayer.HasBridge(out neighbourBridge2))
            {
                neighbourBridge2.AddEvent(EntityEvent.Type.BridgeNeighbourUpdated, 0);
            }
        }
        
        // The track is registered and the player is told about it only after every neighbour
        // update.
        tracks.Add(track);
        player.OnAddTrack();
        return track;
    }

    public void DestroyTrack(Track track)
    {
        // The track leaves the game's list before the generic destruction runs.
        tracks.Remove(track);
        OnEntityDestroyed(track);
    }


    #endregion track

    #region train creation

    /// <summary>
    /// A train can be created only when no train is docked at the station and none of the station's
    /// tracks is blocked.
    /// </summary>
    public bool CanCreateTrain(Building trainStation, ref ValidityResult validityResult)
    {
        if (trainStation.trainStationData.dockedTrains.Count > 0)
        {
            validityResult.type = ValidityResultType.Create_Train_Invalid_Blocked;
            return false;
        }
        // The list comes from a pool and must go back on every path, which is why the early return
        // below releases it too.
        var platformTracks = ReusableData.GetTrackList();
        trainStation.trainStationData.GetTracks(platformTracks);

        foreach (var platformTrack in platformTracks)
        {
            if (platformTrack.IsBlocked(null))
            {
                validityResult.type = ValidityResultType.Create_Train_Invalid_Blocked;
                // Released before the early return so the pooled list goes back to the pool.
                ReusableData.Release(platformTracks);
                return false;
            }
        }
        // Released on the success path as well.
        ReusableData.Release(platformTracks);
        return true;
    }

    /// <summary>
    /// Builds the train on the tracks of the chosen platform. The hopper list holds amountOfHoppers
    /// copies of the single hopper type from the train's info. The new train is then docked at the
    /// station it was built in.
    /// </summary>
    public Train CreateTrain(Player player, Building initStation, int platformIndex, TrainID trainTypeId)
    {
        List<Track> platformTracks = new List<Track>();
        initStation.trainStationData.GetPlatform(platformIndex).GetTracks(platformTracks);
        // Logs the platform tracks the train will be placed on.
        Debug.LogFormat("CreateTrain() - tracks: {0}", platformTracks.PrintList());
        TrainInfo trainInfo = trainTypeId.ToInfo();
        
        List<TrainHopperID> trainHopperIds = new List<TrainHopperID>();
        for (int i = 0; i < trainInfo.amountOfHoppers; i++)
        {
            trainHopperIds.Add(trainInfo.hopperId);
        }

        Train train = CreateTrain(trainTypeId, trainInfo.engineId, trainHopperIds, player, initStation, platformTracks);
        train.DockAtStation(initStation);
        return train;

    }

    /// <summary>
    /// Places the engine and hoppers on consecutive platform tracks. Index 1 is skipped, so the
    /// engine sits on track 0 and hopper i sits on track i + 2. For example, three hoppers use
    /// tracks 0, 2, 3 and 4, so the platform needs at least amount of hoppers plus two tracks, or
    /// the list indexer throws.
    /// </summary>
    Train CreateTrain(TrainID typeId, TrainEngineID trainEngineTypeId, List<TrainHopperID> trainHopperTypeIds, Player owner, Building parentBuilding, List<Track> startingTracks)
    {
        Train train = CreateEntity<Train>((byte)typeId);
        train.OnCreation(owner);
        
        if(!parentBuilding.isFlipped)
        {
            // Reverses the list in place unless the station is flipped, so that index 0 is the end
            // the engine starts on. The public overload passes a freshly built list, so no
            // caller's list is changed.
            startingTracks.Reverse();
        }

        int initTrackCounter = 0;

        // The cars face the reverse of the station's rotation.
        FloorIntVector2 reverseRotation = FloorIntVector2.Reverse(parentBuilding.occupierData.rotation);
        TrainEngine engine = CreateTrainEngine(train, trainEngineTypeId, startingTracks[initTrackCounter], reverseRotation);
        train.SetEngine(engine);
        
        for (int i = 0; i < trainHopperTypeIds.Count; i++)
        {
            train.AddHopper(CreateTrainHopper(train, trainHopperTypeIds[i], startingTracks[initTrackCounter + (i + 2)], reverseRotation));
        }
        
        // The train is registered only after its engine and every hopper are attached.
        trains.Add(train);

        return train;
    }

    public void DestroyTrain(Train train)
    {
        trains.Remove(train);
        OnEntityDestroyed(train);
    }


    
    /// <summary>
    /// Creates an engine bound to its train, places it on the given track and registers it.
    /// </summary>
    public TrainEngine CreateTrainEngine(Train parentTrain, TrainEngineID typeId, Track initTrack, FloorIntVector2 initRotation)
    {
        TrainEngine trainEngine = CreateEntity<TrainEngine>((byte)typeId);
        trainEngine.OnCreation(parentTrain, initTrack, initRotation);

        trainEngines.Add(trainEngine);
        return trainEngine;
    }

    
    public void DestroyTrainEngine(TrainEngine trainEngine)
    {
        // The engine leaves the game's list before the generic destruction runs.
        trainEngines.Remove(trainEngine);
        OnEntityDestroyed(trainEngine);
    }

    /// <summary>
    /// Creates a hopper the same way as the engine; the caller attaches it to the train.
    /// </summary>
    public TrainHopper CreateTrainHopper(Train parentTrain, TrainHopperID typeId, Track initTrack, FloorIntVector2 initRotation)
    {
        TrainHopper trainHopper = CreateEntity<TrainHopper>((byte)typeId);
        trainHopper.OnCreation(parentTrain, initTrack, initRotation);
        trainHoppers.Add(trainHopper);
        return trainHopper;
    }

    public void DestroyTrainHopper(TrainHopper trainHopper)
    {
        // The hopper leaves the game's list before the generic destruction runs.
        trainHoppers.Remove(trainHopper);
        OnEntityDestroyed(trainHopper);
    }
    #endregion train creation

    #region item

    /// <summary>
    /// Creates an item linked to its owner, and optionally to the building or unit that made it. It
    /// is added to no collection on the game.
    /// </summary>
    public Item CreateItem(ItemID typeId, Player owner, Building sourceBuilding = null, Unit creatorUnit = null)
    {
        Item item = CreateEntity<Item>((byte)typeId);
        item.OnCreation(owner, sourceBuilding, creatorUnit);
        return item;
    }
 


    /// <summary>
    /// Consuming an item destroys it without asking for a replacement.
    /// </summary>
    public void ConsumeItem(Player player, Item item)
    {
        DestroyItem(player, item, false);
    }

    /// <summary>
    /// Forwards to DestroyItem, passing on whether a replacement should be demanded.
    /// </summary>
    public void DestroyUnroutableItem(Player player, Item item, Building targetBuilding, Entity currentEntity, bool shouldRedemand = true)
    {
        DestroyItem(player, item, shouldRedemand);
    }

    /// <summary>
    /// The item's own teardown runs first, then the owner is told, and the generic destruction
    /// comes last.
    /// </summary>
    public void DestroyItem(Player player, Item item, bool shouldRedemand = true)
    {
        item.OnPreDestroy(shouldRedemand);
        player.OnDestroyItem(item);

        OnEntityDestroyed(item);
    }
    #endregion items

    #region flora

    
    /// <summary>
    /// Creates a flora with optional preset look values; the defaults give no sub-position offset,
    /// no extra rotation and a scale of 1.
    /// </summary>
    public Flora CreateFlora(FloraID typeId, FloorTileLayer floorTileLayer, 
        FloorIntVector2 rotation, Vector3 presetSubPosition=default(Vector3), float presetRotation=0, 
        float presetScale=1, Color presetColour1=default(Color), float presetColour2Factor=1, 
        Color presetColour2=default(Color))
    {
        Flora flora = CreateEntity<Flora>((byte)typeId);
        flora.OnCreation(floorTileLayer, rotation, presetSubPosition, presetRotation, presetScale, presetColour1, presetColour2Factor, presetColour2);

        // Each flora is recorded twice, in the flat list and in the per-type dictionary. The list
        // for a type is created the first time a flora of that type appears.
        floras.Add(flora);
        if (!floraDict.TryGetValue(flora.typeId, out List<Flora> floralist))
        {
            floralist = floraDict[flora.typeId] = new List<Flora>();
        }
        floralist.Add(flora);
        
        return flora;
    }

    /// <summary>
    /// Returns a failure result for the first rule broken across the footprint, and a success
    /// result with an empty error otherwise. entityDeployResult stays null until something fails,
    /// and every failure ends the loop.
    /// </summary>
    public EntityDeployResult IsValidFloraPosition(Player player, FloraID floraTypeId, FloorTileLayer mainFloorTileLayer, FloorIntVector2 floraRotation)
    {
        EntityDeployResult entityDeployResult = null;
        FloraInfo floraInfo = floraTypeId.ToInfo();

        //iteration of the offsets
        int offsetLength = floraTypeId.ToInfo().baseOffsets.Count;

        // Set when any footprint tile is completely free. It is used by the final semi-hard rule,
        // where one free tile is enough to allow placement.
        bool hasFreeTile = false;
        //hash set of ids. We key by entity id. if we have the same entity more offsetLength times, then we know this flora is fully occupied semi-hard
        tempOccupierUIdCountDict.Clear();
            
        //iterate through all offsets of specified flora type
        for (int i = 0; i < offsetLength; i++)
        {
            //gets the floortilelayer at the specified offset, in relation to the mainfloortilelayer
            FloorIntVector2 offsetCoord = FloorIntVector2.Rotate(floraInfo.baseOffsets[i].coord, floraRotation.ToRotationInt());
                
            // Flora always use the land layer at each offset; there is no water branch as there is
            // for structures.
            FloorTileLayer offsetTileLayer = floorData.GetLandLayer(mainFloorTileLayer.coord + offsetCoord);
                
            //no designated layer
            if (offsetTileLayer == null)
            {
                // An off-map tile fails at once and the error names the main coordinate and the
                // offset.
                entityDeployResult = new EntityDeployResult
                {
                    isSuccess = false,
                    error = "null offsetTileLayer:" + mainFloorTileLayer.coord.ToString() + ", offset" + offsetCoord.ToString()
                };
                break;
            }

            //skip checks below if the flora is a shore specific type
            if (floraInfo.category == Flora.Category.Tree || floraInfo.category == Flora.Category.MountainMine)
            {
                // Only trees and mountain mines are barred from underwater tiles; other categories
                // skip this check.
                if (offsetTileLayer.IsBelowWater())
                {
                    entityDeployResult = new EntityDeployResult
                    {
                        entity = offsetTileLayer.occupier,
                        isSuccess = false,
                        error = "Tile underwater"
                    };
                    break;
                }
            }

            //check if anything there occupies the ground
            //floor check
            if (offsetTileLayer.IsUnoccupied())
            {
                //mainfloortilelayer does not have a full occupier on it
                hasFreeTile = true; 
            }
            else if (offsetTileLayer.occupier != null)
            {
                // Counts how many footprint tiles each full occupier covers, keyed by uid. A
                // missing key gives a count of 0, so the first sighting stores 1.
                tempOccupierUIdCountDict.TryGetValue(offsetTileLayer.occupier.uid, out int count);
                tempOccupierUIdCountDict[offsetTileLayer.occupier.uid] = count + 1;
            }
            else
            {
                // Tiles without a full occupier count each semi-hard occupier in the same way.
                foreach (Entity semiOcc in offsetTileLayer.semiHardOccupiers)
                {
                    tempOccupierUIdCountDict.TryGetValue(semiOcc.uid, out int count);
                    tempOccupierUIdCountDict[semiOcc.uid] = count + 1;
                }
            }
           
            // A semi-hard flora may share tiles only with other semi-hard occupiers; any other
            // full occupier fails.
            if (floraInfo.occupierType == FloorTileLayer.OccupierType.SEMI_HARD)
            {
                if (offsetTileLayer.occupier != null &&
                    offsetTileLayer.occupier.occupierData.occupierType != FloorTileLayer.OccupierType.SEMI_HARD)
                {

                    // With dev tools on, the error shows the raw occupier and layer for debugging;
                    // otherwise it shows the occupier's display name.
                    if (ResourceSingleton<DevTools>.Instance.isOn)
                    {
                        entityDeployResult = new EntityDeployResult
                        {
                            entity = offsetTileLayer.occupier,
                            isSuccess = false,
                            error = "occ:" + offsetTileLayer.occupier + " at " + offsetTileLayer
                        };
                        break;
                    }

                    entityDeployResult = new EntityDeployResult
                    {
                        entity = offsetTileLayer.occupier,
                        isSuccess = false,
                        error = "Tile occupied by " + offsetTileLayer.occupier.GetName()
                    };

                    break;
                }

                if (offsetTileLayer.occupier == null ||
                    offsetTileLayer.occupier.occupierData.occupierType == FloorTileLayer.OccupierType.SEMI_HARD)
                {
                    // Tiles that pass go straight to the next offset, skipping the rules for other
                    // flora below.
                    continue;
                }
                else
                {
                    if (ResourceSingleton<DevTools>.Instance.isOn)
                    {
                        entityDeployResult = new EntityDeployResult
                        {
                            entity = offsetTileLayer.occupier,
                            isSuccess = false,
                            error = "occ:" + offsetTileLayer.occupier + " at " + offsetTileLayer
                        };
                        break;
                    }

                    entityDeployResult = new EntityDeployResult
                    {
                        entity = offsetTileLayer.occupier,
                        isSuccess = false,
                        error = "Tile occupied by " + offsetTileLayer.occupier.GetName()
                    };
                    break;
                }
            }
            else 
            {
                // Flora that are not semi-hard need tiles with no full occupier at all.
                if (offsetTileLayer.occupier != null)
                {
                    if (ResourceSingleton<DevTools>.Instance.isOn)
                    {
                        entityDeployResult = new EntityDeployResult
                        {
                            entity = offsetTileLayer.occupier,
                            isSuccess = false,
                            error = "occ:" + offsetTileLayer.occupier + " at " + offsetTileLayer
                        };
                        break;
                    }

                    entityDeployResult = new EntityDeployResult
                    {
                        entity = offsetTileLayer.occupier,
                        isSuccess = false,
                        error = "Tile occupied by " + offsetTileLayer.occupier.GetName()
                    };
                    break;
                }
                
                // Roads and paths also block flora that are not semi-hard.
                if (offsetTileLayer.GetRoadCount() > 0)
                {
                    if (ResourceSingleton<DevTools>.Instance.isOn)
                    {
                        entityDeployResult = new EntityDeployResult
                        {
                            isSuccess = false,
                            error = "Has " + offsetTileLayer.GetRoadCount() + " paths",
                        };
                        break;
                    }

                    entityDeployResult = new EntityDeployResult
                    {
                        isSuccess = false,
                        error = "Tile is occupied by a path"
                    };
                    break;
                }
            }
        }

        // If no tile is free, a semi-hard flora fails when one entity covers the whole footprint.
        // For example, a four-tile flora where uid 12 was counted 4 times fails, while two
        // entities each covering two tiles let it pass.
        if (entityDeployResult == null && floraInfo.occupierType == FloorTileLayer.OccupierType.SEMI_HARD && !hasFreeTile)
        {
            foreach (KeyValuePair<int,int>occUIdCount in tempOccupierUIdCountDict)
            {
                if (occUIdCount.Value >= offsetLength)
                {
                    entityDeployResult = new EntityDeployResult
                    {
                        isSuccess = false,
                        error = "All tiles otherwise occupied"
                    };
                    break;
                }
            }
        }
        if (entityDeployResult != null)
        {
            return entityDeployResult;
        }

        // Success is always a new result with an empty error.
        return new EntityDeployResult
        {
            isSuccess = true,
            error = "",
        };
    }

    public void DestroyFlora(Flora flora)
    {
        // Removes the flora from both the flat list and its type list. An empty type list is
        // dropped, so TryGetFlorasById returns false once no flora of that type remains.
        floras.Remove(flora);
        if (floraDict.TryGetValue(flora.typeId, out List<Flora> floralist))
        {
            floralist.Remove(flora);
            if (floralist.Count == 0)
            {
                floraDict.Remove(flora.typeId);
            }
        }
        OnEntityDestroyed(flora);
    }

    public List<Flora> GetFlora()
    {
        // Returns the game's own list, so callers see later changes and must not modify it while
        // floras are being added or removed.
        return floras;
    }
    
    public bool TryGetFlorasById(FloraID floraTypeId, out List<Flora> res)
    {
        // Gives the live per-type list when at least one flora of that type exists.
        return floraDict.TryGetValue(floraTypeId, out res);
    }

    public int GetFloraCount()
    {
        return floras.Count;
    }

    #endregion flora    

    #region natural resource

    /// <summary>
    /// Before the resource is created, the tile is lifted to the height of the first neighbouring
    /// top land layer that already holds the same resource. It is then flattened and made
    /// impassable.
    /// </summary>
    public NaturalResource CreateNaturalResource(NaturalResourceID naturalResourceID, FloorTileLayer layer)
    {
        //flatten to adjacent height
        var tmpList = ReusableData.GetLayerList();
        // Fills a pooled list, which is released once the neighbour scan ends.
        layer.GetNonConnectedTopLandNeighbours(tmpList);

        foreach (var item in tmpList)
        {
            if (item.HasOccupier(naturalResourceID))
            {
                layer.SetTileHeight(item.avgUpperHeight);
                break;
            }
        }
        ReusableData.Release(tmpList);

        // Flattening to the low height gives the tile a level top before the resource is placed on
        // it.
        layer.Flatten(layer.lowHeight);
        layer.SetIsPassable(false);

        // The resource is created only after the tile has been reshaped.
        NaturalResource naturalResource = CreateEntity<NaturalResource>((byte)naturalResourceID);
        naturalResource.OnCreation(layer);
        naturalResources.Add(naturalResource);
        return naturalResource;
    }

    public void DestroyNaturalResource(NaturalResource naturalResource)
    {
        naturalResources.Remove(naturalResource);
        OnEntityDestroyed(naturalResource);
    }
    #endregion natural resource

    #region sculpting

    /*
        checks if a sculpt is even possible
    */
    public bool IsValidSideSculpt(Player player, FloorTileLayer currentFloorTileLayer, int sculptSideIndex)
    {
        // Each rule below can clear isValid, and each later group runs only while it is still
        // true. Only the early exits return immediately.
        bool isValid = true;
        
        //if the land layer is unsculptable, this might be a bridge or underwater etc
        if (!currentFloorTileLayer.CanSculpt())
        {
            // Layers that refuse sculpting fail at once.
            return false;
        }

        //sculpting is always executed on top of your landlayer in sculptactionmanager
        if (currentFloorTileLayer.parentTile.owner != player)
        {
            // Sculpting is allowed only on tiles the player owns.
            return false;
        }

        //check debris that is occupying that area - we are better off treating single occupation here
        if (currentFloorTileLayer.occupier != null)
        {
            // Buildings, flags, natural resources, tracks and structures other than custom fields
            // block sculpting. The road and path test sits in the same chain, so it runs only when
            // an occupier is present and is none of those types.
            if (currentFloorTileLayer.occupier.type == EntityInfo.Type.BUILDING ||
                currentFloorTileLayer.occupier.type == EntityInfo.Type.FLAG ||
                currentFloorTileLayer.occupier.type == EntityInfo.Type.NATURAL_RESOURCE ||
                currentFloorTileLayer.occupier.type == EntityInfo.Type.TRACK
                )
            {
                isValid = false;
            }

            else if (currentFloorTileLayer.occupier.type == EntityInfo.Type.STRUCTURE &&
                     ((Structure) currentFloorTileLayer.occupier).typeId.ToInfo().category !=
                     Structure.Category.Custom_Field)
            {
                isValid = false;
            }
            else if (currentFloorTileLayer.landRouteTypeId.IsRoad() || currentFloorTileLayer.landRouteTypeId.IsPath())
            {
                isValid = false;
            }
        }

        

        //get the sculpt corners. These will determine which index of the neighbour to check
        sculptingCorners.Clear();
        
        //new offset on neighbour get
        FloorIntVector2 offset = FloorIntVector2.ZERO;

        //north
        if (sculptSideIndex == 0)
        {
            // Side indexes map to directions with 0 north, 1 east, 2 west and 3 south. The corner
            // pairs imply that corner 0 is north-west, 1 north-east, 2 south-west and 3
            // south-east. Any other index leaves the offset at ZERO.
            offset = FloorIntVector2.NORTH;
            
            //we are sculpting, but when we want to check neighbouring heights, we need to know the indexes to evaluate, based on the "sculpting side" we are going to
            sculptingCorners.Add(0);
            sculptingCorners.Add(1);

        }
        //east
        else if (sculptSideIndex == 1)
        {
            offset = FloorIntVector2.EAST;
            sculptingCorners.Add(1);
            sculptingCorners.Add(3);

        }
        //west
        else if (sculptSideIndex == 2)
        {
            offset = FloorIntVector2.WEST;
            sculptingCorners.Add(0);
            sculptingCorners.Add(2);
        }
        //south - if 3..
        else if (sculptSideIndex == 3)
        {
            offset = FloorIntVector2.SOUTH;
            sculptingCorners.Add(2);
            sculptingCorners.Add(3);
        }

        // This is the tile on the side being sculpted.
        FloorTile neighbourTile = floorData.GetFloorTile(currentFloorTileLayer.coord + offset);

        //check height change, that we are not sculpting 2 tiles that are at the exact same height together, causing form of rock faces.
        //we are allowed to sculpt the faces
        if (isValid)
        {
            // A sculpt is refused when there is no neighbour, or when the shared edge is already
            // flush. For north, our corners 0 and 1 are compared with the neighbour's south
            // corners 2 and 3. For example, heights 5 and 5 against 5 and 5 are flush and invalid.
            FloorTileLayer neighbourTileLayer = neighbourTile != null ? neighbourTile.GetLandLayer() : null;

            //no neighbour, not a sculpt
            if (neighbourTileLayer == null)
            {
                isValid = false;
            }
            else
            {
                if (sculptSideIndex == 0) //north
                {
                    if (
                        currentFloorTileLayer.upperHeightData[0] == neighbourTileLayer.upperHeightData[2] &&
                        currentFloorTileLayer.upperHeightData[1] == neighbourTileLayer.upperHeightData[3]
                    )
                    {
                        isValid = false;

                    }
                }
                else if (sculptSideIndex == 1) //east
                {
                    if (
                        currentFloorTileLayer.upperHeightData[1] == neighbourTileLayer.upperHeightData[0] &&
                        currentFloorTileLayer.upperHeightData[3] == neighbourTileLayer.upperHeightData[2]
                        )
                    {
                        isValid = false;

                    }
                }
                else if (sculptSideIndex == 2) //west
                {
                    if (
                        currentFloorTileLayer.upperHeightData[0] == neighbourTileLayer.upperHeightData[1] &&
                        currentFloorTileLayer.upperHeightData[2] == neighbourTileLayer.upperHeightData[3]
                        )
                    {
                        isValid = false;
                    }


                }
                else if (sculptSideIndex == 3) //south
                {
                    if (
                        currentFloorTileLayer.upperHeightData[2] ==  neighbourTileLayer.upperHeightData[0] &&
                        currentFloorTileLayer.upperHeightData[3] == neighbourTileLayer.upperHeightData[1]
                        )
                    {
                        isValid = false;

                    }
                }
            }
        }

        if (isValid)
        {
            //get refs to all neighbours of the layer that will be sculpted.
            List<FloorTileLayer> allNeighbours = ReusableData.GetLayerList();
            // Neighbours on road bridges that sit beside the sculpted side are checked at the
            // single corner they share with it. For example, when sculpting north, an east road
            // bridge's corner 0 is compared with our corner 1; equal heights block the sculpt.
            currentFloorTileLayer.GetNeighbours(allNeighbours);

            foreach (FloorTileLayer neighbour in allNeighbours)
            {
           
                var neighbourOffset = neighbour.coord - currentFloorTileLayer.coord;
                //if we have a bridge, and the neighbour we are attempting to sculpt is on a road bridge...
                if (neighbour.type == FloorTileLayer.Type.ROAD_BRIDGE ||
                    neighbour.type == FloorTileLayer.Type.ROAD_BRIDGE_CONSTRUCTION
                )
                {
                    if (sculptSideIndex == 0)
                    {
                        if (neighbourOffset == FloorIntVector2.EAST)
                        {
                            if (currentFloorTileLayer.upperHeightData[1] == neighbour.upperHeightData[0])
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (neighbourOffset == FloorIntVector2.WEST)
                        {
                            if (currentFloorTileLayer.upperHeightData[0] == neighbour.upperHeightData[1])
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }
                    else if (sculptSideIndex == 1)
                    {
                        if (neighbourOffset == FloorIntVector2.NORTH)
                        {
                            if (currentFloorTileLayer.upperHeightData[1] == neighbour.upperHeightData[3])
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (neighbourOffset == FloorIntVector2.SOUTH)
                        {
                            if (currentFloorTileLayer.upperHeightData[3] == neighbour.upperHeightData[1])
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }

                    else if (sculptSideIndex == 2)
                    {
                        if (neighbourOffset == FloorIntVector2.NORTH)
                        {
                            if (currentFloorTileLayer.upperHeightData[0] == neighbour.upperHeightData[2])
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (neighbourOffset == FloorIntVector2.SOUTH)
                        {
                            if (currentFloorTileLayer.upperHeightData[2] == neighbour.upperHeightData[0])
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }

                    else if (sculptSideIndex == 3)
                    {
                        if (neighbourOffset == FloorIntVector2.EAST)
                        {
                            if (currentFloorTileLayer.upperHeightData[3] == neighbour.upperHeightData[2])
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (neighbourOffset == FloorIntVector2.WEST)
                        {
                            if (currentFloorTileLayer.upperHeightData[2] == neighbour.upperHeightData[3])
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }
                }
            }

            // The pooled neighbour list is released whether or not a match was found.
            ReusableData.Release(allNeighbours);
        }


        //check subsidiary layers - we do not allow sculpting if the neighbouring bridge layer is at the same height as one of our four corners
        if (isValid)
        {
           
            // A road bridge layer on the sculpted side's tile gets the same flush-edge test as the
            // land neighbour. A bridge under construction is tested only if the finished bridge
            // did not already block the sculpt.
            FloorTile offsetTile = floorData.GetFloorTile(currentFloorTileLayer.coord + offset);

            FloorTileLayer bridgeTileLayer;
            if (offsetTile.TryGetLayer(FloorTileLayer.Type.ROAD_BRIDGE, out bridgeTileLayer))
            { 
                if (sculptSideIndex == 0)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[0] == bridgeTileLayer.upperHeightData[2] &&
                        currentFloorTileLayer.upperHeightData[1] == bridgeTileLayer.upperHeightData[3]
                    )
                    {
                        isValid = false;

                    }
                }
                else if (sculptSideIndex == 1)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[1] == bridgeTileLayer.upperHeightData[0] &&
                        currentFloorTileLayer.upperHeightData[3] == bridgeTileLayer.upperHeightData[2]
                    )
                    {
                        isValid = false;

                    }
                }
                else if (sculptSideIndex == 2)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[0] == bridgeTileLayer.upperHeightData[1] &&
                        currentFloorTileLayer.upperHeightData[2] == bridgeTileLayer.upperHeightData[3]
                    )
                    {
                        isValid = false;

                    }


                }
                else if (sculptSideIndex == 3)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[2] == bridgeTileLayer.upperHeightData[0] &&
                        currentFloorTileLayer.upperHeightData[3] == bridgeTileLayer.upperHeightData[1]
                    )
                    {
                        isValid = false;

                    }
                }
            }
            FloorTileLayer bridgeConstructionTileLayer;
            if (isValid && offsetTile.TryGetLayer(FloorTileLayer.Type.ROAD_BRIDGE_CONSTRUCTION, out bridgeConstructionTileLayer))
            {
                if (sculptSideIndex == 0)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[0] == bridgeConstructionTileLayer.upperHeightData[2] &&
                        currentFloorTileLayer.upperHeightData[1] == bridgeConstructionTileLayer.upperHeightData[3]
                    )
                    {
                        isValid = false;

                    }
                }
                else if (sculptSideIndex == 1)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[1] == bridgeConstructionTileLayer.upperHeightData[0] &&
                        currentFloorTileLayer.upperHeightData[3] == bridgeConstructionTileLayer.upperHeightData[2]
                    )
                    {
                        isValid = false;

                    }
                }
                else if (sculptSideIndex == 2)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[0] == bridgeConstructionTileLayer.upperHeightData[1] &&
                        currentFloorTileLayer.upperHeightData[2] == bridgeConstructionTileLayer.upperHeightData[3]
                    )
                    {
                        isValid = false;

                    }


                }
                else if (sculptSideIndex == 3)
                {
                    if (
                        currentFloorTileLayer.upperHeightData[2] == bridgeConstructionTileLayer.upperHeightData[0] &&
                        currentFloorTileLayer.upperHeightData[3] == bridgeConstructionTileLayer.upperHeightData[1]
                    )
                    {
                        isValid = false;
                    }
                }
            }
        }

        // A single bool is returned; unlike the placement checks, no reason is given for a
        // refusal.
        return isValid;
    }


    #endregion sculpting

    #region ice

    /// <summary>
    /// Creates ice on the layer and registers it in the game's ice list.
    /// </summary>
    public Ice CreateIce(IceID iceTypeId, FloorTileLayer layer)
    {
        Ice ice = CreateEntity<Ice>((byte)iceTypeId);
        ice.OnCreation(layer);

        ices.Add(ice);
        return ice;
    }

    public void DestroyIce(Ice ice)
    {
        // The ice leaves the game's list before the generic destruction runs.
        ices.Remove(ice);
        OnEntityDestroyed(ice);
    }

    #endregion ice

    #region projectile

    /// <summary>
    /// Creates a projectile owned by a building, passing on the first flag and the damage, and
    /// registers it.
    /// </summary>
    public Projectile CreateProjectile(ProjectileID projectileId, Building ownerBuilding, bool isFirst, int damage)
    {
        Projectile projectile = CreateEntity<Projectile>((byte)projectileId);
        projectile.OnCreation(ownerBuilding, isFirst, damage);
        projectiles.Add(projectile);
        return projectile;
    }

    public void DestroyProjectile(Projectile projectile)
    {
        // The projectile leaves the game's list before the generic destruction runs.
        projectiles.Remove(projectile);
        OnEntityDestroyed(projectile);
    }

    #endregion projectile

    #region Utility

    public bool IsValidUtilityPosition(UtilityID utilityTypeId, FloorTileLayer mainFloorTileLayer, FloorIntVector2 rotation)
    {

        // Writes into the shared temp result, so a caller wanting the reason for a failure reads
        // ReusableData.tempValidityResult right after this call, before anything else overwrites
        // it.
        return IsValidUtilityPosition(utilityTypeId, mainFloorTileLayer, rotation, ref ReusableData.tempValidityResult);
    }

    #endregion Utility

}
