/*
 * Implements an input state for placing and removing crashed colony ship flora. A temporary flora
 * entity, created on Enter, follows the hovered layer as a preview. Its appearance reflects
 * whether the game accepts that position and rotation, and an overlay covers every land layer the
 * ship's base offsets reach. A left click flattens those land layers to the hovered layer's
 * average height and then creates a ship; Shift-click instead deletes a crashed colony ship under
 * the cursor. R rotates the placement one step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodPaintCrashColonyShipsState : InputBaseState {
    private HighlightOverlayGroup mainOverlayGroup;
    /// <summary>
    /// Holds only the crashed colony ship id.
    /// </summary>
    private List<FloraID> availableFloraIDs;
    private List<FloorTileLayer> tempLayers;
    private FloraInfo currentFloraInfo;
    private FloraID currentFloraID;
    /// <summary>
    /// Starts at NORTH. The same value rotates the preview, the base offsets and the placed ship.
    /// </summary>
    private FloorIntVector2 currentRotation;
    /// <summary>
    /// Preview entity only, never placed in the game. It is created once and destroyed on Exit and
    /// on UnInitGame.
    /// </summary>
    private Flora tempEntity;

    public InputGodPaintCrashColonyShipsState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug) {
        availableFloraIDs = new List<FloraID>() { FloraID.Crashed_Colony_Ship };
        tempLayers = new List<FloorTileLayer>();

        // initial state settings
        currentFloraID = FloraID.Crashed_Colony_Ship;
        currentRotation = FloorIntVector2.NORTH;

    }

    /// <summary>
    /// Drops the preview render and the cached layers when the game is torn down.
    /// </summary>
    public override void UnInitGame() {
        base.UnInitGame();
        ClearPrefab();
        this.tempLayers.Clear();
    }

    public override void Enter() {
        // Builds the preview if none exists and notifies listeners before the overlay group is
        // taken.
        ChangeUtility(currentFloraID);
        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit() {
        ClearPrefab();
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        mainOverlayGroup = null;
        this.tempLayers.Clear();
        // The base exit runs last, after the preview, overlay group and layer list are released.
        base.Exit();
    }

    public static event Action<FloraID> onFloraIDChanged;

    public override void OnLeftMouseDown() {

        if (IsShiftPressed()) {

            TryRemoveUtility();
        }
        else {

            PlaceUtility();
        }
    }

    public override void OnLeftMouseUp() {
    }

    public override void OnScrollLeft() {
    }

    public override void OnScrollRight() {
    }

    public override void Update() {
        if (Input.GetKeyDown(KeyCode.R)) {

            // Turns the placement one step, which takes effect in the highlight on this same
            // frame.
            currentRotation.Rotate(1);
        }
        
        UpdateHighlights();
    }

    /// <summary>
    /// Public, so outside code can set the id. It refreshes the cached info and raises
    /// onFloraIDChanged.
    /// </summary>
    public void ChangeUtility(FloraID floraId) {
        this.currentFloraID = floraId;
        this.currentFloraInfo = this.currentFloraID.ToInfo();
        CreatePrefab();

        onFloraIDChanged?.Invoke(currentFloraID);
    }

    private void ChangeFlora(int change) {

    }

    private void ClearPrefab() {
        if (tempEntity != null) {

            tempEntity.DestroyRender();
            tempEntity = null;
        }
    }

    /// <summary>
    /// Creates the preview only when none exists; later calls keep the existing one.
    /// </summary>
    private void CreatePrefab() {
        if (tempEntity == null) {
            tempEntity = Entity.GenerateObject<Flora>((byte)currentFloraID);
            tempEntity.OnTempCreation();
            tempEntity.CreateRender();
        }
    }

    /// <summary>
    /// Returns true only when a crashed colony ship was destroyed. The entity render under the
    /// cursor is tried first, then the occupier of the hovered layer.
    /// </summary>
    private bool TryRemoveUtility() {
        if (currentFloorTileLayer == null) {
            return false;
        }
        
        if (GetEntityRenderAtInputPosition(out EntityRender entityRender) &&
            entityRender.entity.type == EntityInfo.Type.FLORA &&
            (entityRender.entity as Flora).typeId == FloraID.Crashed_Colony_Ship) {

            Game.instance.DestroyFlora((entityRender.entity as Flora));
            return true;
        }
        
        if (currentFloorTileLayer != null &&
            currentFloorTileLayer.HasOccupier(out Flora flora) &&
            flora.typeId == FloraID.Crashed_Colony_Ship) {

            Game.instance.DestroyFlora(flora);
            return true;
        }
        
        return false;
    }

    private void PlaceUtility() {
        
        
        if (currentFloorTileLayer != null) {
            
            // allow ctrl to work as cancel and not change terrain
            if (IsControlPressed()) {
                
                return;
            }
            
            // force the terrain to be flat (even if under water), at the height the main layer had before
            int flatHeight = currentFloorTileLayer.avgUpperHeight;
            foreach (var baseOffset in currentFloraInfo.baseOffsets) {
                // Each base offset is rotated by the current rotation and added to the hovered
                // tile's coord, giving a land layer the ship covers.
                var coord = currentFloorTileLayer.coord + FloorIntVector2.Rotate(baseOffset.coord, currentRotation);
                var layer = Game.instance.floorData.GetLandLayer(coord);
                if (layer != null) {
                    
                    // All four corners get the same height, so each covered layer ends up flat at
                    // the hovered layer's average.
                    for (int cornerIndex = 0; cornerIndex < 4; cornerIndex++) {
                        layer.SetCoreCornerHeight(cornerIndex, flatHeight, true);
                    }
                }
            }

            Flora flora = Game.instance.CreateFlora(currentFloraID,
                currentFloorTileLayer,
                currentRotation);

            // The new ship needs its own render; CreateFlora's result is not drawn otherwise.
            flora.CreateRender();
        }
    }

    private void UpdateHighlights() {
        // Nothing is drawn until the preview exists and has a render.
        if (tempEntity?.GetRender() == null) {
            return;
        }

        mainOverlayGroup.Clear();

        bool isValidLocation = false;
        var targetLayer = currentFloorTileLayer;

        if (targetLayer != null) {
            FloorRender.SetLayerHeight(tempEntity.GetRender().transform, targetLayer);
            // Validity comes from the game's placement check for the local player, at the current
            // rotation.
            isValidLocation = Game.instance.IsValidFloraPosition(Player.me, currentFloraID, targetLayer, currentRotation).isSuccess;
        }

        // The appearance argument is 0 for an invalid spot or while Shift is held for removal, and
        // 1 otherwise.
        tempEntity.AddEvent(EntityEvent.Type.AppearanceUpdated, (!isValidLocation || IsShiftPressed() ? 0 : 1));

        if (targetLayer == null) {
            return;
        }

        FloorRender.SetLayerHeight(tempEntity.GetRender().transform, targetLayer);

        // The rotation is converted to degrees and applied around the vertical axis.
        tempEntity.GetRender().transform.rotation = Quaternion.Euler(new Vector3(0, currentRotation.ConvertToDegrees(), 0));
        tempEntity.AddEvent(EntityEvent.Type.PositionUpdated, 0);

        // set up temp layers
        tempLayers.Clear();
        var baseOffsets = currentFloraInfo.baseOffsets;
        // Rebuilds the covered-layer list each frame from the same rotated base offsets that
        // placement flattens, skipping coords with no land layer.
        for (int i = baseOffsets.Count; i-- > 0;) {
            var coord = targetLayer.coord + FloorIntVector2.Rotate(baseOffsets[i].coord, currentRotation);
            var layer = Game.instance.floorData.GetLandLayer(coord);
            if (layer != null) {
                tempLayers.Add(layer);
            }
        }
        
        // set overlay
        mainOverlayGroup.Add(tempLayers, (isValidLocation) ? TerrainOverlayTypeId.ValidPlacement : TerrainOverlayTypeId.InvalidPlacement);
    }
}
