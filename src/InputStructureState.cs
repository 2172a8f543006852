/*
 * Drives the input mode for placing and removing one structure type that belongs to a parent
 * building. ChangeStructure picks the type and parent, builds a preview entity and gathers the
 * player's proximity boost data. Each Update either refreshes the preview, tooltip and tile
 * overlays, or, while the left button is held, places on every newly hovered tile or removes with
 * shift held. Placement and removal are recorded as user commands, not applied here. Terrain
 * flattened for the preview is put back before every refresh, before each placement check and on
 * Exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputStructureState : InputBaseState {

    public static event Action<StructureInfo> onStructureChanged;

    public InputStructureState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug) {
    }

    private StructureID currentStructureTypeId;
    private StructureInfo currentStructureInfo;

    
    private Building parentBuilding;
    private Structure tempStructure;
    /// <summary>
    /// Kept across ChangeStructure calls unless the new type cannot rotate, in which case it is
    /// reset to SOUTH.
    /// </summary>
    private FloorIntVector2 currentStructureRotation = FloorIntVector2.SOUTH;

    /// <summary>
    /// Written only by UpdateHighlight and used there to pick the valid or invalid overlay.
    /// </summary>
    private bool isCurrentBuildingPositionValid;

    /// <summary>
    /// Layers whose heights were flattened for the preview; ClearTempHeightAdjustments restores
    /// each one with ResetFromStoredHeight and then empties the list.
    /// </summary>
    private List<FloorTileLayer> currentAdjustedPlaceBuildingTileLayers = new List<FloorTileLayer>();

    /// <summary>
    /// True from left mouse down until mouse up or Exit; while set, Update places or removes
    /// instead of only refreshing highlights.
    /// </summary>
    private bool isPainting;


    #region Inherited Methods

    /// <summary>
    /// Drops references without restoring terrain, since the adjusted list is cleared directly
    /// rather than through ClearTempHeightAdjustments.
    /// </summary>
    public override void UnInitGame() {
        base.UnInitGame();
        currentStructureInfo = null;
        parentBuilding = null;
        tempStructure = null;
        currentAdjustedPlaceBuildingTileLayers.Clear();
    }

    /// <summary>
    /// The preview comes from the type last set by ChangeStructure; with none set,
    /// CreateStructurePrefab returns and no preview exists. The overlay groups taken here are
    /// released in Exit, so the two calls must pair.
    /// </summary>
    public override void Enter() {
        CreateStructurePrefab();

        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
        base2OverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
        base3OverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit() {
        // StopPainting runs while mainOverlayGroup is still held, because it clears that group;
        // the groups are released and nulled only afterwards.
        base.Exit();
        StopPainting();
        CancelStructure();
        // Reset so that a shift key held when the mode is next entered counts as a change and
        // forces a highlight refresh.
        prevIsShiftDown = false;
        currentAdjustedPlaceBuildingTileLayers.Clear();
        proximityBoostDatas.Clear();
        baseStructureLayers.Clear();
        toHighlightLayers.Clear();
        tempRequirements.Clear();
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(base2OverlayGroup);
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(base3OverlayGroup);
        mainOverlayGroup = null;
        base2OverlayGroup = null;
        base3OverlayGroup = null;
    }

    public override void OnLeftMouseDown() {
        // Painting is set before acting, so later Update calls continue the same stroke as the
        // cursor moves.
        StartPainting();

        if (IsShiftPressed()) {
            TryRemoveStructure();
            return;
        }
        TryDeployStructure(currentFloorTileLayer);
    }

    public override void OnLeftMouseUp() {
        StopPainting();
    }

    private bool prevIsShiftDown;

    /// <summary>
    /// A change in shift state forces a refresh even on the same tile, since shift switches the
    /// preview between placing and removing; for example, shift pressed while hovering still gives
    /// true != false and UpdateHighlight(true).
    /// </summary>
    public override void Update() {
        bool isShiftDown = IsShiftPressed();
        
        if(isPainting) {
            if (IsShiftPressed()) {
                // Removal runs every frame while shift is held, but placement goes through
                // CustomUpdateNew, which acts only when the hovered tile changes.
                TryRemoveStructure();
            }
            else {
                CustomUpdateNew();
            }
        }
        else {
            UpdateHighlight(isShiftDown != prevIsShiftDown);
        }
        prevIsShiftDown = isShiftDown;
        
    }

    public override void OnRotate() {
        RotateStructure();
    }

    #endregion

    /// <summary>
    /// Sets the structure type and parent building, rebuilds the preview, formats the localized
    /// limit message, and refills proximityBoostDatas with the boost components of the player's
    /// proximity boost buildings.
    /// </summary>
    public void ChangeStructure(StructureID structureTypeId, Building building) {
        currentStructureTypeId = structureTypeId;
        currentStructureInfo = currentStructureTypeId.ToInfo();
        // A type that cannot rotate always faces SOUTH, so a rotation left from an earlier type
        // does not carry over.
        if(!currentStructureInfo.canRotate) {
            currentStructureRotation = FloorIntVector2.SOUTH;
        }
        parentBuilding = building;

        CreateStructurePrefab();
        
        maxAmountMessage = ReusableData.FormatString(I2.Loc.LocalizationManager.GetTranslation("StructureState_Max"), currentStructureTypeId.GetPluralName()).ParseGameText();

        proximityBoostDatas.Clear();
        // Pooled list, handed back through ReusableData.Release once the loop is done; no
        // reference to it may be kept.
        var buildings = ReusableData.GetBuildingList();
        Player.me.GetProximityBoostBuildings(buildings);
        BuildingProximityBoostData bestProximityDataInstance = null;
        foreach (var boostBuilding in buildings) {
            BuildingProximityBoostData data = boostBuilding.GetDataComponent<BuildingProximityBoostData>(EntityDataComponent.TypeID.Building_Proximity_Boost);
            if(data != null) {
                proximityBoostDatas.Add(data);
                foreach (var tileLayer in boostBuilding.occupierData.additionalBaseLayers) {
                    if(data.targetCoordHash.Contains(tileLayer.coord)) {
                        if(bestProximityDataInstance == null || data.GetInfo().boost > bestProximityDataInstance.GetInfo().boost) {
                            bestProximityDataInstance = data;
                        }
                    }
                }
            }
        }
        ReusableData.Release(buildings);
    }


    void ClearTempStructurePrefab() {
        if(tempStructure != null) {
            tempStructure.DestroyRender();
            tempStructure = null;
        }
    }

    void CreateStructurePrefab() {
        ClearTempStructurePrefab();

        if(currentStructureInfo == null) {
            return;
        }
        // The structure's typeId is cast to byte to pick the entity kind to create.
        tempStructure = Entity.GenerateObject<Structure>((byte) currentStructureInfo.typeId);
        tempStructure.CreateRender();
    }

    void RotateStructure() {
        if(!currentStructureInfo.canRotate) {
            return;
        }
        // The hovered tile has not changed, so the refresh must be forced or the rotated preview
        // would not show.
        currentStructureRotation.Rotate();
        UpdateHighlight(true);
    }

    /// <summary>
    /// Skips the work unless the hovered tile changed or the caller forces it. Each run hides the
    /// tooltip and undoes the last flattening first, so adjustments never pile up across tiles.
    /// </summary>
    void UpdateHighlight(bool isForce = false) {
        if (!hasFloorTileLayerChanged && !isForce) {
            return;
        }


        Tooltip2UI.instance.Deactivate();

        ClearTempHeightAdjustments();

        if (tempStructure == null) {
            return;
        }

        bool structurePreviewVisibility = true;
        // The preview is hidden when nothing is hovered or the parent building cannot take a
        // structure, and the rest of the refresh is skipped.
        if(currentFloorTileLayer == null) {
            structurePreviewVisibility = false;
        } else if(parentBuilding != null) {
            if(!parentBuilding.structuresData.CanPlaceStructure()) {
                structurePreviewVisibility = false;
            }
        }
        tempStructure.AddEvent(EntityEvent.Type.EntityToggleVisibility, structurePreviewVisibility ? 1 : 0);

        if(!structurePreviewVisibility) {
            return;
        }

        // check if structure can be placed
        if(!IsShiftPressed()) {


            // The validity result goes into the shared ReusableData.tempValidityResult, which the
            // else branch reads for its message. The limit is checked apart from position, so a
            // valid spot at the limit still shows the max message.
            if(Game.instance.IsValidStructurePosition(
                Player.me, 
                currentStructureTypeId,
                parentBuilding, 
                currentFloorTileLayer, 
                currentStructureRotation,
                parentBuilding.structuresData.structures.Count == 0, 
                ref ReusableData.tempValidityResult
            ) && !parentBuilding.structuresData.IsAtStructureLimit()) {
                Tooltip2UI.instance.Activate(currentStructureInfo);
                tempStructure.AddEvent(EntityEvent.Type.EntityToggleValid, 1);

                int tempStructureLayerBelowSharedHeight = -1;

                // Flattening changes real terrain layers, so each one is stored in
                // currentAdjustedPlaceBuildingTileLayers to be restored on the next refresh,
                // placement check or cancel.
                if(currentStructureInfo.isRequiresFlat) {
                    // slightly adjust floor height to flat if required
                    currentAdjustedPlaceBuildingTileLayers.Clear();
                    Game.instance.floorData.AdjustTerrainForDeployingStructures(
                        Player.me,
                        currentStructureInfo.baseOffsets,
                        false,
                        currentStructureRotation,
                        currentFloorTileLayer,
                        false,
                        true,
                        0,
                        out tempStructureLayerBelowSharedHeight,
                        ref currentAdjustedPlaceBuildingTileLayers
                    );
                }

                isCurrentBuildingPositionValid = true;
            }
            else {
                if(parentBuilding.structuresData.IsAtStructureLimit()) {
                    Tooltip2UI.instance.Activate(currentStructureInfo, Tooltip2UI.State.INVALID_STRUCTURE, maxAmountMessage);
                } else {
                    Tooltip2UI.instance.Activate(currentStructureInfo, Tooltip2UI.State.INVALID_STRUCTURE, ReusableData.tempValidityResult.GetDescription());
                }
                GameUI.instance.lastErrorMessage = ReusableData.tempValidityResult.GetDescription();
                isCurrentBuildingPositionValid = false;
            }


            tempStructure.AddEvent(EntityEvent.Type.TempPositionUpdated, 0);


            mainOverlayGroup.Clear();
            if(isCurrentBuildingPositionValid) {
                SetHighlights(TerrainOverlayTypeId.PriorityLayerAdd);
            } else {
                SetHighlights(TerrainOverlayTypeId.PriorityLayerInvalid);
            }
        }
        else {
            // In removal mode the preview is marked invalid, and the remove overlay is drawn only
            // on the structure that IsValidRemove found.
            tempStructure.AddEvent(EntityEvent.Type.EntityToggleValid, 0);
            
            bool canRemove = IsValidRemove(out Structure foundStructure);
            if(canRemove) {
                Tooltip2UI.instance.Activate(currentStructureInfo, Tooltip2UI.State.REMOVE_STRUCTURE);
            }
            
            mainOverlayGroup.Clear();
            if (canRemove) {
                SetHighlights(TerrainOverlayTypeId.PriorityLayerRemove, foundStructure);
            }
        }

        // Each base offset is rotated by the current rotation and added to the hovered coordinate.
        // Offsets without a Terrain_Type requirement add their land layer, and any Is_Boosted_Tile
        // requirement turns on the boost overlay below.
        baseStructureLayers.Clear();
        int offsetCount = currentStructureInfo.baseOffsets.Count;
        bool hasProximityBoostRequirement = false;
        for (int i = 0; i < offsetCount; i++) {
            BuildingBaseOffset baseOffset = currentStructureInfo.baseOffsets[i];
            FloorIntVector2 newCoordOffset = FloorIntVector2.Rotate(baseOffset.coord, currentStructureRotation.ToRotationInt());

            tempRequirements.Clear();
            var terrainTypeRequirements = baseOffset.requirements.FindAll(_req => _req.type == Requirement.Type.Terrain_Type);
            tempRequirements.AddRange(baseOffset.requirements.FindAll(_req => _req.type != Requirement.Type.Terrain_Type));
            if (terrainTypeRequirements.Count == 0) {
                baseStructureLayers.Add(Game.instance.floorData.GetLandLayer(currentFloorTileLayer.coord + newCoordOffset));
            }

            if (baseOffset.requirements.Exists(_req => _req.type == Requirement.Type.Is_Boosted_Tile)) {
                hasProximityBoostRequirement = true;
            }
        }

        // Picks the boost data with the highest boost whose targets include any base layer, then
        // marks all its target coordinates in base3OverlayGroup. A strict greater-than keeps the
        // first match on a tie.
        if(hasProximityBoostRequirement) {
            base2OverlayGroup.Clear();
            base3OverlayGroup.Clear();
            BuildingProximityBoostData bestProximityBoostData = null;
            foreach (var tileLayer in baseStructureLayers) {
                foreach (var boostData in proximityBoostDatas) {
                    if(boostData?.targetCoordHash == null) {
                        
                        Debug.Log($"boostData: {boostData}");
                        Debug.Log($"boostData.targetCoordHash: {boostData.targetCoordHash}");
                    }
                    if(boostData.targetCoordHash.Contains(tileLayer.coord)) {
                        if(bestProximityBoostData == null || (bestProximityBoostData != boostData && boostData.GetInfo().boost > bestProximityBoostData.GetInfo().boost)) {
                            bestProximityBoostData = boostData;
                        }
                    }
                }
            }
            if(bestProximityBoostData != null) {
                foreach (var coord in bestProximityBoostData.targetCoordHash) {
                    FloorTileLayer layer = Game.instance.floorData.GetLandLayer(coord);
                    if (layer != null) {
                        base3OverlayGroup.Add(layer, TerrainOverlayTypeId.ProximityBoost, default); 
                    }
                }
            }
            

        }
    }

    /// <summary>
    /// For removal, highlights the base layers of the given structure; otherwise highlights the
    /// rotated base offsets around the hovered tile. Only LAND layers are kept.
    /// </summary>
    void SetHighlights(TerrainOverlayTypeId type, Structure currentStructure = null) {
        toHighlightLayers.Clear();
        if (currentStructure != null) {
            foreach (var floorTileLayer in currentStructure.occupierData.additionalBaseLayers) {
                toHighlightLayers.Add(floorTileLayer);
            }
        }
        else {
            int tileCount = currentStructureInfo.baseOffsets.Count;
            for (int i = 0; i < tileCount; i++) {
                BuildingBaseOffset baseOffset = currentStructureInfo.baseOffsets[i]; 
                FloorIntVector2 newCoordOffset = FloorIntVector2.Rotate(baseOffset.coord, currentStructureRotation.ToRotationInt());
                
                if (Game.instance.floorData.GetFloorTile(currentFloorTileLayer.coord + newCoordOffset) != null) {
                    // Finds the layer at that coordinate connected to the hovered layer, which
                    // matters when a tile holds stacked layers; 200 is the limit passed to the
                    // search.
                    var findLayer = FloorTileLayerPathfinder.FindConnectedFloorTileLayerByCoord(currentFloorTileLayer, currentFloorTileLayer.coord + newCoordOffset, 200);
                    if (findLayer != null) {
                        toHighlightLayers.Add(findLayer);
                    }
                }
            }
        }

        // Walks backwards so that RemoveAt does not shift entries that are still to be checked.
        for (int i = toHighlightLayers.Count - 1; i >= 0; i--) {
            var layer = toHighlightLayers[i];
            if (layer.type != FloorTileLayer.Type.LAND) {
                toHighlightLayers.RemoveAt(i);
            }
        }

        mainOverlayGroup.Add(toHighlightLayers, type);
    }


    void StartPainting() {
        // UpdateHighlight does not run while painting, so the hover overlay is cleared here or it
        // would stay on screen.
        mainOverlayGroup.Clear();
        isPainting = true;
    }

    void StopPainting() {
        // The guard leaves the overlay alone when Exit is called without a stroke in progress.
        if(isPainting) {
            mainOverlayGroup.Clear();
            isPainting = false;
        }
    }
    
    void CustomUpdateNew() {
        // Placing only on a tile change means a drag places one structure per new tile rather than
        // one every frame.
        if (!hasFloorTileLayerChanged) {
            return;
        }

        if (currentFloorTileLayer == null) {
            return;
        }

        if(parentBuilding != null) {
            if(!parentBuilding.structuresData.CanPlaceStructure() || parentBuilding.structuresData.IsAtStructureLimit()) {
                return;
            }
        }

        TryDeployStructure(currentFloorTileLayer);
    }

    void TryDeployStructure(FloorTileLayer layer) {
        if (layer == null) {
            return;
        }
        if(parentBuilding != null) {
            if(!parentBuilding.structuresData.CanPlaceStructure() || parentBuilding.structuresData.IsAtStructureLimit()) {
                return;
            }
        }

        // Flattened heights are restored before the check, so it sees the real terrain rather than
        // the preview's changes.
        ClearTempHeightAdjustments();

        if(Game.instance.IsValidStructurePosition(
            Player.me, 
            currentStructureTypeId, 
            parentBuilding,
            layer, 
            currentStructureRotation,
            parentBuilding.structuresData.structures.Count == 0,
            ref ReusableData.tempValidityResult
        )) {
            // Placement is only recorded as a command here; the rotation is passed as an int.
            Game.instance.RecordUserCommand(new CreateStructureUserCommand(parentBuilding, currentStructureInfo.typeId, currentStructureRotation.ToRotationInt(), layer), Player.me);
            
            Tooltip2UI.instance.Deactivate();
        }
    }

    /// <summary>
    /// Looks first at the rendered entity under the cursor, then at the structure occupying the
    /// hovered layer. A match needs the current type, the same parent building, a uid above zero
    /// and CanRemove to pass.
    /// </summary>
    bool IsValidRemove(out Structure resultStructure) {
        if (GetEntityRenderAtInputPosition(out EntityRender entityRender) && entityRender.entity != null && entityRender.entity.type == EntityInfo.Type.STRUCTURE) {
            var structure = entityRender.entity as Structure;
            Debug.LogFormat("[1] structure.CanRemove: {0}", structure.CanRemove(out _));
            if (structure.typeId == currentStructureInfo.typeId && structure.parentBuilding == parentBuilding) {
                if (entityRender.entity.uid > 0 && structure.CanRemove(out _)) {
                    resultStructure = structure;
                    return true;
                }
            } 
        }
        // next check the current floor tile layer
        if (currentFloorTileLayer != null && currentFloorTileLayer.HasOccupier<Structure>(out Structure otherStructure)) {
            Debug.LogFormat("[2] structure[{1}].CanRemove: {0}", otherStructure.CanRemove(out _), otherStructure);
            if (otherStructure.typeId == currentStructureInfo.typeId && otherStructure.parentBuilding == parentBuilding) {
                if (otherStructure.uid > 0 && otherStructure.CanRemove(out _)) {
                    resultStructure = otherStructure;
                    return true;
                }
            } 
        }
        resultStructure = null;
        return false;
    }

    void TryRemoveStructure() {
        if (IsValidRemove(out Structure structure)) {
            // Removal is recorded as a command, the same way placement is.
            Game.instance.RecordUserCommand(new DestroyStructureUserCommand(structure), Player.me);
            Tooltip2UI.instance.Deactivate();
        }
    }

    /// <summary>
    /// Destroys the preview and puts back any flattened terrain; Exit calls it.
    /// </summary>
    void CancelStructure() {
        ClearTempStructurePrefab();
        ClearTempHeightAdjustments();
    }

    void ClearTempHeightAdjustments() {
        foreach (var layer in currentAdjustedPlaceBuildingTileLayers) {
            layer.ResetFromStoredHeight();
        }
        currentAdjustedPlaceBuildingTileLayers.Clear();
    }


    /// <summary>
    /// Acquired in Enter and released and nulled in Exit; they are null outside that span.
    /// </summary>
    HighlightOverlayGroup mainOverlayGroup;
    HighlightOverlayGroup base2OverlayGroup;
    HighlightOverlayGroup base3OverlayGroup;
    List<FloorTileLayer> toHighlightLayers = new List<FloorTileLayer>();
    List<FloorTileLayer> baseStructureLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Formatted in ChangeStructure and shown in the tooltip when the building is at its structure
    /// limit.
    /// </summary>
    string maxAmountMessage = "";
    List<Requirement> tempRequirements = new List<Requirement>(); 
    /// <summary>
    /// Filled in ChangeStructure and read by UpdateHighlight for the boost overlay; cleared on
    /// Exit.
    /// </summary>
    List<BuildingProximityBoostData> proximityBoostDatas = new List<BuildingProximityBoostData>();
}
