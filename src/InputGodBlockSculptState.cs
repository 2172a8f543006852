/*
 * Implements an input state for raising and lowering terrain floor tile layers by dragging the
 * mouse up or down, in one of four modes: the whole layer, one side, one corner, or a shared
 * vertex. A left press on a floor hit starts a drag, which stores the current heights of every
 * target layer. On each Update the pointer's vertical world offset becomes an integer step, which
 * is reapplied through the "FromStored" adjust calls as the total offset since the press.
 * Releasing the button commits the result, while Cancel first restores the stored heights and then
 * commits. One highlight overlay group, taken on Enter and released on Exit, previews what the
 * current mode would affect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodBlockSculptState : InputBaseState {
    /// <summary>
    /// WHOLE moves every corner of the pressed layer, SIDE the two corners of one edge, CORNER a
    /// single corner, and VERTEX one corner plus the corners of neighbouring layers that sit at the
    /// same height.
    /// </summary>
    public enum SculptMode {
        WHOLE = 0,
        SIDE = 1,
        CORNER = 2,
        VERTEX = 3,
    }

    /// <summary>
    /// Raised only from ChangeMode, and only when the mode actually differs from the current one.
    /// </summary>
    public static event Action<SculptMode> onModeChanged;

    public SculptMode sculptMode { get; private set; }

    /// <summary>
    /// True from StartSculpt until CompleteSculpting. It gates UpdateSculpt, blocks mode cycling,
    /// and decides what Cancel does.
    /// </summary>
    private bool isSculpting;
    /// <summary>
    /// Corner numbering follows the overlay mapping below: 0 top-left, 1 top-right, 2 bottom-left,
    /// 3 bottom-right. Set at drag start for CORNER and VERTEX and held for the whole drag.
    /// </summary>
    private int sculptCornerIndex;
    /// <summary>
    /// Side 0 covers corners 0 and 1, side 1 covers 1 and 3, side 2 covers 0 and 2, and side 3
    /// covers 2 and 3. The overlays name these North, East, West and South.
    /// </summary>
    private int sculptSideIndex;
    /// <summary>
    /// Kept between 1 and 5 by ChangeSculptSize.
    /// </summary>
    private int sculptCount = 1;

    /// <summary>
    /// Screen position of the pointer at the press.
    /// </summary>
    private Vector3 currentSculptMousePosition;
    /// <summary>
    /// Camera-space depth of the terrain hit point at the press. Later pointer positions are
    /// projected at this same depth, so only vertical pointer movement changes the step.
    /// </summary>
    private float currentSculptStartingDist;
    private Vector3 currentSculptStartingPos;
    /// <summary>
    /// Step applied on the previous frame; heights are reworked only when the new step differs from
    /// it.
    /// </summary>
    private int previousSculptingHeightChange;
    /// <summary>
    /// VERTEX only: the last step that left every collected layer's neighbour count unchanged. It
    /// is restored when a newer step changes a count.
    /// </summary>
    private int lastValidSculptingHeightChange;

    /// <summary>
    /// Non-vertex modes fill only this list, and VERTEX fills only the other one. CompleteSculpting
    /// empties both, so loops over the unused list do nothing.
    /// </summary>
    List<FloorTileLayer> sculptingFloorTileLayers = new List<FloorTileLayer>();
    List<FloorTileLayerCorner> sculptingVertexFloorTileLayers = new List<FloorTileLayerCorner>(); // can be multiple as vertex selection catches neighbours too

    private HighlightOverlayGroup mainOverlayGroup;

    public InputGodBlockSculptState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug) {
    }

    public override void Enter() {
        base.Enter();
        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit() {
        base.Exit();
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        mainOverlayGroup = null;
    }

    /// <summary>
    /// A drag starts only on a FLOOR hit whose layer passes CanGodBlockSculpt. The failure reason
    /// it fills is not used here.
    /// </summary>
    public override void OnLeftMouseDown() {
        if (currentFloorTileLayer == null) {
            return;
        }

        string buildFailureReason = "";
        if (currentHitType == InputManager.TerrainHitType.FLOOR && currentFloorTileLayer.CanGodBlockSculpt(ref buildFailureReason)) {
            StartSculpt();
        }
    }

    /// <summary>
    /// Release is the normal end of a drag and commits whatever heights are showing.
    /// </summary>
    public override void OnLeftMouseUp() {
        if (isSculpting) {
            CompleteSculpting();
        }
    }

    /// <summary>
    /// Scroll cycles the mode; ChangeSculptIndex ignores it while a drag is active.
    /// </summary>
    public override void OnScrollLeft() {
        ChangeSculptIndex(-1);
    }

    public override void OnScrollRight() {
        ChangeSculptIndex(1);
    }

    public override void Update() {
        // The sculpt is applied before the highlight is rebuilt, and the highlight is rebuilt
        // every frame whether or not a drag is active.
        if (isSculpting) {
            UpdateSculpt();
        }
        UpdateHighlight();

        // The back-quote key steps the mode forward, the same as scrolling right.
        if (Input.GetKeyDown(KeyCode.BackQuote)) {
            this.ChangeSculptIndex(1);
        }
    }

    public override bool Cancel() {
        // While dragging, Cancel only reverts the drag and returns false. When idle it changes
        // nothing and returns true.
        if (isSculpting) {
            CancelSculpting();
            return false;
        }
        else {
            return true;
        }
    }

    /// <summary>
    /// Steps through the SculptMode values and wraps at both ends. For example, VERTEX (3) + 1
    /// gives WHOLE (0), and WHOLE - 1 gives VERTEX. This relies on the enum values being contiguous
    /// from 0. The mode stays fixed while dragging, as the corner and side do.
    /// </summary>
    private void ChangeSculptIndex(int change) {
        if (isSculpting) {
            return;
        }
        int modeIndex = (int)this.sculptMode;
        // Counts the enum's names, which is 4 with the current modes, so the wrap bounds follow
        // the enum when it changes.
        int modeCount = Enum.GetNames(typeof(SculptMode)).Length;
        modeIndex += change;
        if (modeIndex < 0) {
            modeIndex = modeCount - 1;
        }
        else if (modeIndex >= modeCount) {
            modeIndex = 0;
        }

        this.ChangeMode((SculptMode)modeIndex);
    }

    /// <summary>
    /// Public entry for setting the mode directly. Asking for the current mode is a no-op and
    /// raises no event.
    /// </summary>
    public void ChangeMode(SculptMode sculptMode) {
        if (sculptMode == this.sculptMode) {
            return;
        }
        this.sculptMode = sculptMode;
        if (onModeChanged != null) {
            onModeChanged(sculptMode);
        }
    }

    /// <summary>
    /// Example: with sculptCount at 4, a change of +3 gives 7, which is clamped to 5.
    /// </summary>
    private void ChangeSculptSize(int change) {
        this.sculptCount += change;
        if (this.sculptCount < 1) {
            this.sculptCount = 1;
        }
        if (this.sculptCount > 5) {
            this.sculptCount = 5;
        }
    }

    private void StartSculpt() {
        isSculpting = true;
        // Both steps are reset so the first UpdateSculpt compares against zero.
        previousSculptingHeightChange = lastValidSculptingHeightChange = 0;
        currentSculptMousePosition = Input.mousePosition;
        // Converts the terrain hit point to screen space and keeps only its depth z.
        currentSculptStartingDist = Camera.main.WorldToScreenPoint(currentTerrainInputPosition).z;
        // The baseline is the world point under the pointer at that depth, not the terrain hit
        // itself, so the baseline and later samples use the same projection and a still pointer
        // gives a difference of 0.
        currentSculptStartingPos = Camera.main.ScreenToWorldPoint(new Vector3(currentSculptMousePosition.x, currentSculptMousePosition.y, currentSculptStartingDist));

        // VERTEX resolves the corner and its matching neighbour corners once here, so the set of
        // moved layers cannot change during the drag.
        if (this.sculptMode == SculptMode.VERTEX) {
            sculptCornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);

            // calculate on-start for consistency while dragging
            sculptingVertexFloorTileLayers = GetVertexSculptLayers(currentFloorTileLayer, sculptCornerIndex);

            for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++) {
                // Every collected layer stores its heights. The adjustments are made relative to
                // these stored heights, and Cancel resets to them.
                sculptingVertexFloorTileLayers[i].layer.StoreCurrentHeight();
            }
        }
        else {
            // Replaces the list so the drag targets only the pressed layer.
            this.sculptingFloorTileLayers = new List<FloorTileLayer>() { currentFloorTileLayer }; // set base target first

            for (int i = 0; i < sculptingFloorTileLayers.Count; i++) {
                sculptingFloorTileLayers[i].StoreCurrentHeight();
            }

            // The corner or side is chosen from the hit point once. Moving the pointer sideways
            // during the drag does not change it.
            if (sculptMode == SculptMode.CORNER) {
                sculptCornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);
            }
            else if (sculptMode == SculptMode.SIDE) {
                sculptSideIndex = Game.instance.floorData.GetSideIndex(currentTerrainInputPosition);
            }
        }
    }
    private void UpdateSculpt() {
        // Vertical world offset of the pointer since the press, scaled by 19. For example, moving
        // 0.1 world units up gives 1.9.
        float rawAmount = (Camera.main.ScreenToWorldPoint(new Vector3(currentPointerPosition.x, currentPointerPosition.y, currentSculptStartingDist)).y - currentSculptStartingPos.y) * 19f;
        int amount = 0;
        // Values from -1 to 1 inclusive give a step of 0. Anything beyond is truncated toward
        // zero: 1.9 gives 1, and -2.7 gives -2.
        if (rawAmount > 1) {
            amount = Mathf.FloorToInt(rawAmount);
        }
        else if (rawAmount < -1) {
            amount = Mathf.CeilToInt(rawAmount);
        }
        // Heights are reworked only when the step changes. The occupier visibility below still
        // runs every frame.
        if (amount != previousSculptingHeightChange) {
            switch (sculptMode) {
                case SculptMode.VERTEX: {
                    // Each collected layer's neighbour count is taken before the change so the
                    // result can be checked afterwards.
                    List<int> neighbourCounts = new List<int>();

                    int length = sculptingVertexFloorTileLayers.Count;
                    for (int i = 0; i < length; i++) {
                        FloorTileLayerCorner floorTileLayerCorner = sculptingVertexFloorTileLayers[i];
                        neighbourCounts.Add(floorTileLayerCorner.layer.GetNeighbours().Count);
                    }

                    for (int i = 0; i < length; i++) {
                        FloorTileLayerCorner floorTileLayerCorner = sculptingVertexFloorTileLayers[i];
                        // Each corner is checked on its own layer. Corners that fail are left
                        // alone while the others move.
                        if (floorTileLayerCorner.layer.CanSetToHeight(floorTileLayerCorner.cornerIndex, -1, true)) {
                            floorTileLayerCorner.layer.AdjustCornerHeightFromStored(floorTileLayerCorner.cornerIndex, amount, true, MapEditorUI.instance.isAutoTerrain);
                        }
                    }

                    // undo if create new neighbour group
                    bool success = true;
                    int valueCount = neighbourCounts.Count;
                    for (int i = 0; i < valueCount; i++) {
                        if (sculptingVertexFloorTileLayers[i].layer.GetNeighbours().Count != neighbourCounts[i]) {
                            success = false;
                            break;
                        }
                    }
                    if (success) {
                        lastValidSculptingHeightChange = amount;
                    }
                    else {
                        for (int i = 0; i < length; i++) {
                            FloorTileLayerCorner floorTileLayerCorner = sculptingVertexFloorTileLayers[i];
                            if (floorTileLayerCorner.layer.CanSetToHeight(floorTileLayerCorner.cornerIndex, -1, true)) {
                                floorTileLayerCorner.layer.AdjustCornerHeightFromStored(floorTileLayerCorner.cornerIndex, lastValidSculptingHeightChange, true, MapEditorUI.instance.isAutoTerrain);
                            }
                        }
                    }

                    break;
                }
                case SculptMode.CORNER: {
                    for (int i = 0; i < sculptingFloorTileLayers.Count; i++) {
                        FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
                        if (floorTileLayer.CanSetToHeight(sculptCornerIndex, -1, true)) {
                            // Holding Control applies the raw step to the corner with no snapping.
                            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
                                floorTileLayer.AdjustCornerHeightFromStored(sculptCornerIndex, amount, true, false);
                            }
                            else {
                                // try and find closest tile height to increase to
                                List<FloorIntVector2Corner> neighbours = FloorIntVector2.GetNeighbourCorners(sculptCornerIndex);

                                // Snapping aims at the target height, the stored height plus the
                                // step. The search starts from the unchanged stored height, whose
                                // distance to the target is the absolute step.
                                int closestHeightDiff = amount < 0 ? -amount : amount;
                                int closestHeight = floorTileLayer.storedHeightData[sculptCornerIndex];
                                for (int j = 0; j < neighbours.Count; j++) {
                                    FloorIntVector2 coord = floorTileLayer.coord + neighbours[j].coord;
                                    int cornerIndex = neighbours[j].cornerIndex;
                                    FloorTile floorTile = Game.instance.floorData.GetFloorTile(coord);
                                    if (floorTile != null) {
                                        for (int layerIndex = 0; layerIndex < floorTile.layers.Count; layerIndex++) {
                                            FloorTileLayer neighbourLayer = floorTile.layers[layerIndex];
                                            // Compares each neighbouring layer's matching corner
                                            // height with the target. Example: stored height 10
                                            // and step +3 give a target of 13. Neighbours at 12
                                            // and 15 are 1 and 2 away, both nearer than 3, so 12
                                            // wins.
                                            int heightDiff = neighbourLayer.renderUpperHeightData[cornerIndex] - (floorTileLayer.storedHeightData[sculptCornerIndex] + amount);
                                            if (heightDiff < 0) {
                                                heightDiff = -heightDiff;
                                            }
                                            // Only a strictly nearer height replaces the current
                                            // pick, so ties keep the earlier one. A step of 0
                                            // starts at distance 0 and never moves the corner.
                                            if (heightDiff < closestHeightDiff) {
                                                closestHeightDiff = heightDiff;
                                                closestHeight = neighbourLayer.renderUpperHeightData[cornerIndex];
                                            }
                                        }
                                    }
                                }

                                // The snapped height becomes a change relative to the stored
                                // height. In the example above that is 12 - 10 = +2.
                                floorTileLayer.AdjustCornerHeightFromStored(sculptCornerIndex, closestHeight - floorTileLayer.storedHeightData[sculptCornerIndex], true, false);
                            }
                        }
                    }
                    break;
                }
                case SculptMode.SIDE: {
                    for (int i = 0; i < sculptingFloorTileLayers.Count; i++) {
                        FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
                        // SIDE checks the whole layer with corner -1 before touching any corner.
                        if (floorTileLayer.CanSetToHeight(-1, -1, true)) {

                            // SIMPLE SCULPT (if override button held)
                            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
                                floorTileLayer.AdjustSideHeightFromStored(sculptSideIndex, amount, true);
                            }
                            else {
                                // Picks the two corners of the locked side using the numbering
                                // noted on sculptSideIndex.
                                List<int> sideCornerIndexes = new List<int>();
                                if (sculptSideIndex == 0) {
                                    sideCornerIndexes.Add(0);
                                    sideCornerIndexes.Add(1);
                                }
                                else if (sculptSideIndex == 1) {
                                    sideCornerIndexes.Add(1);
                                    sideCornerIndexes.Add(3);
                                }
                                else if (sculptSideIndex == 2) {
                                    sideCornerIndexes.Add(0);
                                    sideCornerIndexes.Add(2);
                                }
                                else if (sculptSideIndex == 3) {
                                    sideCornerIndexes.Add(2);
                                    sideCornerIndexes.Add(3);
                                }

                                List<int> changes = new List<int>();

                                for (int o = 0; o < sideCornerIndexes.Count; o++) {
                                    int cornerIndex = sideCornerIndexes[o];

                                    // try and find closest tile height to increase to
                                    List<FloorIntVector2Corner> neighbours = FloorIntVector2.GetNeighbourCorners(cornerIndex);

                                    // Each side corner snaps on its own in the same way as CORNER
                                    // mode, so the two ends of an edge can land at different
                                    // heights.
                                    int closestHeightDiff = amount < 0 ? -amount : amount;
                                    int closestHeight = floorTileLayer.storedHeightData[cornerIndex];
                                    for (int j = 0; j < neighbours.Count; j++) {
                                        FloorIntVector2 coord = floorTileLayer.coord + neighbours[j].coord;
                                        int neighbourCornerIndex = neighbours[j].cornerIndex;
                                        FloorTile floorTile = Game.instance.floorData.GetFloorTile(coord);
                                        if (floorTile != null) {
                                            for (int layerIndex = 0; layerIndex < floorTile.layers.Count; layerIndex++) {
                                                FloorTileLayer neighbourLayer = floorTile.layers[layerIndex];
                                                int heightDiff = neighbourLayer.renderUpperHeightData[neighbourCornerIndex] - (floorTileLayer.storedHeightData[cornerIndex] + amount);
                                                if (heightDiff < 0) {
                                                    heightDiff = -heightDiff;
                                                }
                                                if (heightDiff < closestHeightDiff) {
                                                    closestHeightDiff = heightDiff;
                                                    closestHeight = neighbourLayer.renderUpperHeightData[neighbourCornerIndex];
                                                }
                                            }
                                        }
                                    }

                                    changes.Add(closestHeight - floorTileLayer.storedHeightData[cornerIndex]);
                                }

                                // Both corner changes are applied in one call, in the same order
                                // as sideCornerIndexes.
                                floorTileLayer.AdjustCornerHeightFromStored(sideCornerIndexes, changes, true, false);
                            }
                        }
                    }
                    break;
                }
                case SculptMode.WHOLE: {
                    for (int i = 0; i < sculptingFloorTileLayers.Count; i++) {
                        FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
                        // Control and Alt are read only on frames where the step changed. Pressing
                        // or releasing them with a still pointer has no effect until the step
                        // moves.
                        if (IsControlPressed()) {
                            if (amount > 5) { // 5 as offset if the user just clicks the ctrl key while the mouse passively moves
                                floorTileLayer.Flatten(floorTileLayer.storedTopHeight, IsAltPressed(), MapEditorUI.instance.isAutoTerrain); // flatten to top point
                            }
                            else if (amount < -5) {
                                floorTileLayer.Flatten(floorTileLayer.storedLowHeight, IsAltPressed(), MapEditorUI.instance.isAutoTerrain); // flatten to lowest point
                            }
                            else {
                                floorTileLayer.SetToStoredHeight(); // flatten to stored wanting to flatten, but overall no height change
                            }
                        }
                        else {
                            floorTileLayer.AdjustWholeHeightFromStored(amount, IsAltPressed(), true, MapEditorUI.instance.isAutoTerrain);
                        }
                    }

                    break;
                }
            }
        }
        // Environment occupiers on the affected layers are hidden while the step is non-zero and
        // shown again when it returns to 0.
        previousSculptingHeightChange = amount;
        for (int i = 0; i < sculptingFloorTileLayers.Count; i++) {
            sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(previousSculptingHeightChange == 0);
        }
        for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++) {
            sculptingVertexFloorTileLayers[i].layer.SetEnvironmentOccupierVisibility(previousSculptingHeightChange == 0);
        }
    }

    private void UpdateHighlight() {
        // The overlay is rebuilt from empty every frame. Each early return below leaves it empty
        // for that frame.
        mainOverlayGroup.Clear();
        if (currentFloorTileLayer == null) {
            return;
        }
        if (currentHitType != InputManager.TerrainHitType.FLOOR) {
            return;
        }
        if (currentFloorTileLayer.CanGodBlockSculpt()) {
            if (sculptMode == SculptMode.CORNER) {
                // The hovered corner is used when idle. During a drag it is replaced by the locked
                // corner, and the height check is skipped.
                int sculptCornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);
                if (isSculpting) {
                    sculptCornerIndex = this.sculptCornerIndex;
                }
                else {
                    if (!currentFloorTileLayer.CanSetToHeight(sculptCornerIndex, -1, true)) {
                        return;
                    }
                }
                // SculptWhole stays as the fallback if the corner index is outside 0 to 3.
                TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId.SculptWhole;
                switch (sculptCornerIndex) {
                    case 0: {
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerTL;
                        break;
                    }
                    case 1: {
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerTR;
                        break;
                    }
                    case 2: {
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerBL;
                        break;
                    }
                    case 3: {
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerBR;
                        break;
                    }
                }
                // During a drag the overlay covers the layers being sculpted instead of whatever
                // is hovered now.
                if (isSculpting) {
                    mainOverlayGroup.Add(sculptingFloorTileLayers, overlayTypeId);
                }
                else {
                    mainOverlayGroup.Add(currentFloorTileLayer, overlayTypeId, new Color(), -1);
                }
            }
            else if (sculptMode == SculptMode.SIDE) {
                // The hovered side is used unless a drag has locked one. Unlike CORNER, the corner
                // checks on the hovered layer still run during a drag.
                int sculptSideIndex = Game.instance.floorData.GetSideIndex(currentTerrainInputPosition);
                if (isSculpting) {
                    sculptSideIndex = this.sculptSideIndex;
                }
                List<int> sculptCornerIndices = new List<int>();
                if (sculptSideIndex == 0) {
                    sculptCornerIndices.Add(0);
                    sculptCornerIndices.Add(1);
                }
                else if (sculptSideIndex == 1) {
                    sculptCornerIndices.Add(1);
                    sculptCornerIndices.Add(3);
                }
                else if (sculptSideIndex == 2) {
                    sculptCornerIndices.Add(0);
                    sculptCornerIndices.Add(2);
                }
                else if (sculptSideIndex == 3) {
                    sculptCornerIndices.Add(2);
                    sculptCornerIndices.Add(3);
                }
                for (int i = 0; i < sculptCornerIndices.Count; i++) {
                    if (!currentFloorTileLayer.CanSetToHeight(sculptCornerIndices[i], -1, true)) {
                        return;
                    }
                }
                TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId.SculptWhole;
                switch (sculptSideIndex) {
                    case 0: {
                        overlayTypeId = TerrainOverlayTypeId.SculptSideNorthInvalid;
                        break;
                    }
                    case 1: {
                        overlayTypeId = TerrainOverlayTypeId.SculptSideEastInvalid;
                        break;
                    }
                    case 2: {
                        overlayTypeId = TerrainOverlayTypeId.SculptSideWestInvalid;
                        break;
                    }
                    case 3: {
                        overlayTypeId = TerrainOverlayTypeId.SculptSideSouthInvalid;
                        break;
                    }
                }
                if (isSculpting) {
                    mainOverlayGroup.Add(sculptingFloorTileLayers, overlayTypeId);
                }
                else {
                    mainOverlayGroup.Add(currentFloorTileLayer, overlayTypeId, new Color(), -1);
                }
            }
            else if (sculptMode == SculptMode.WHOLE) {
                // WHOLE passes -1 as the corner, the same call that SIDE sculpting uses to check a
                // whole layer.
                if (currentFloorTileLayer.CanSetToHeight(-1, -1, true) == false) {
                    return;
                }
                if (isSculpting) {
                    mainOverlayGroup.Add(sculptingFloorTileLayers, TerrainOverlayTypeId.SculptWhole);
                }
                else {
                    mainOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.SculptWhole, new Color(), -1);
                }
            }
            else if (sculptMode == SculptMode.VERTEX) {
                List<FloorTileLayerCorner> layerCornerList;
                if (isSculpting) {
                    layerCornerList = sculptingVertexFloorTileLayers;
                }
                else {
                    // When idle, the vertex set is recomputed every frame from the hovered corner,
                    // using the same rule StartSculpt applies.
                    layerCornerList = GetVertexSculptLayers(currentFloorTileLayer, Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition));
                }

                for (int i = 0; i < layerCornerList.Count; i++) {
                    TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId._None;
                    // Each corner is checked on its own layer. One failing corner hides the whole
                    // vertex highlight.
                    if (!layerCornerList[i].layer.CanSetToHeight(layerCornerList[i].cornerIndex, -1, true)) {
                        return;
                    }

                    switch (layerCornerList[i].cornerIndex) {
                        case 0: {
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerTL;
                            break;
                        }
                        case 1: {
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerTR;
                            break;
                        }
                        case 2: {
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerBL;
                            break;
                        }
                        case 3: {
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerBR;
                            break;
                        }
                    }

                    // Each entry adds its own layer with the overlay for that layer's corner, so
                    // one vertex can light corners with different ids on different tiles.
                    mainOverlayGroup.Add(layerCornerList[i].layer, overlayTypeId, new Color(), -1);
                }
            }
        }
    }

    /// <summary>
    /// Restores the heights of both lists and shows their occupiers again, then goes through the
    /// normal completion path so stored data is cleared and the lists are emptied. In DEV mode this
    /// also records a command holding the restored heights.
    /// </summary>
    private void CancelSculpting() {
        for (int i = 0; i < sculptingFloorTileLayers.Count; i++) {
            sculptingFloorTileLayers[i].ResetFromStoredHeight();
            sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(true);
        }
        for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++) {
            sculptingVertexFloorTileLayers[i].layer.ResetFromStoredHeight();
            sculptingVertexFloorTileLayers[i].layer.SetEnvironmentOccupierVisibility(true);
        }
        CompleteSculpting();
    }

    private void CompleteSculpting() {
        // Cleared first, so Update stops sculpting even before the lists are emptied.
        isSculpting = false;

        // Merges both lists, since only one of them is filled for any drag.
        List<FloorTileLayer> targets = new List<FloorTileLayer>();
        targets.AddRange(sculptingFloorTileLayers);
        for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++) {
            targets.Add(sculptingVertexFloorTileLayers[i].layer);
        }

        List<FloorTileLayerHeightRef> sculptRefs = new List<FloorTileLayerHeightRef>();
        for (int i = 0; i < targets.Count; i++) {
            FloorTileLayer floorTileLayer = targets[i];
            sculptRefs.Add(new FloorTileLayerHeightRef() {
                layerRef = floorTileLayer.GetRef(),
                cornerHeights = floorTileLayer.renderUpperHeightData,
            });
            // The stored heights are cleared as each reference is built, after its heights have
            // been read into the reference.
            floorTileLayer.ClearStoredHeight();
        }

        // In DEV mode the change goes through a recorded user command for the local player. In
        // other modes each layer confirms its upper heights directly.
        if (Game.instance.mode == Game.Mode.DEV) {
            Game.instance.RecordUserCommand(new DoSculptUserCommand(sculptRefs), Player.me);
        }
        else {
            for (int i = 0; i < targets.Count; i++) {
                targets[i].ConfirmUpperHeights();
            }
        }
        // Both lists are emptied so the loops in UpdateSculpt and CancelSculpting, and the next
        // drag, start empty.
        sculptingFloorTileLayers.Clear();
        sculptingVertexFloorTileLayers.Clear();
    }

    /// <summary>
    /// The core layer's own corner is always the first entry. This is public and static, so it is
    /// also used for the hover preview.
    /// </summary>
    public static List<FloorTileLayerCorner> GetVertexSculptLayers(FloorTileLayer coreLayer, int cornerIndex) {
        List<FloorTileLayerCorner> floorTileLayerCornerList = new List<FloorTileLayerCorner>();
        floorTileLayerCornerList.Add(new FloorTileLayerCorner(coreLayer, cornerIndex));

        int height = coreLayer.renderUpperHeightData[cornerIndex];
        List<FloorIntVector2Corner> neighbours = FloorIntVector2.GetNeighbourCorners(cornerIndex);
        int neighbourCount = neighbours.Count;
        for (int i = 0; i < neighbourCount; i++) {
            FloorIntVector2Corner neighbour = neighbours[i];
            int neighbourCornerIndex = neighbour.cornerIndex;

            FloorTile floorTile = Game.instance.floorData.GetFloorTile(coreLayer.coord + neighbour.coord);
            if (floorTile != null) {
                for (int j = 0; j < floorTile.layers.Count; j++) {
                    FloorTileLayer floorTileLayer = floorTile.layers[j];
                    // A neighbouring layer joins only if its matching corner has exactly the core
                    // corner's current height. Example: core corner at 8 and a neighbour tile with
                    // layers at 8 and 4 adds only the first layer. Tiles that are missing are
                    // skipped.
                    if (floorTileLayer.renderUpperHeightData[neighbourCornerIndex] == height) {
                        floorTileLayerCornerList.Add(new FloorTileLayerCorner(floorTileLayer, neighbourCornerIndex));
                    }
                }
            }
        }

        return floorTileLayerCornerList;
    }
}
