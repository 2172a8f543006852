/*
 * Handles terrain sculpting input. A left press on a sculptable floor layer starts a drag. Each
 * Update turns the pointer's vertical world movement into a whole-number height step and applies
 * it from heights stored at the start of the drag. Release turns the resulting corner heights into
 * a sculpt command in game mode, or confirms them directly in other modes. The mode decides what
 * moves: one layer's whole surface, one side, one corner, or one vertex shared with same-height
 * neighbouring layers; a reset drag instead records a reset command for each sculptable layer the
 * pointer passes over. UpdateHighlight draws every frame through an overlay group taken in Enter
 * and set to null in Exit, so it relies on Enter having run.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;

public class InputSculptState : InputBaseState
{
    public enum SculptMode
    {
        WHOLE,
        SIDE,
        CORNER,
        VERTEX,
        RESET,
        SIDE_SNAP,
    }

    /// <summary>
    /// Raised by ChangeMode after every assignment, including when the new mode equals the old one.
    /// </summary>
    public static event System.Action<SculptMode> onModeChanged;

    /// <summary>
    /// Starts as WHOLE, the enum's zero value, until ChangeMode is called.
    /// </summary>
    SculptMode sculptMode;
    bool isSculpting;
    /// <summary>
    /// True only during a RESET drag; while set, UpdateSculpt records reset commands instead of
    /// changing heights.
    /// </summary>
    bool isPaintingReset;
    /// <summary>
    /// Kept between 1 and 5 by ChangeSculptSize.
    /// </summary>
    int sculptCount = 1;
    /// <summary>
    /// Corner 0–3 captured at drag start for CORNER and VERTEX drags; the highlight maps 0, 1, 2
    /// and 3 to top-left, top-right, bottom-left and bottom-right.
    /// </summary>
    int sculptCornerIndex;
    /// <summary>
    /// Side 0–3 captured at drag start; it selects the corner pair 0/1, 1/3, 0/2 or 2/3, and the
    /// highlight maps it to north, east, west and south.
    /// </summary>
    int sculptSideIndex;
    Vector3 currentSculptMousePosition;
    /// <summary>
    /// Camera depth of the terrain point first pressed; every later pointer position is projected
    /// at this depth, so only its change in world height drives the step.
    /// </summary>
    float currentSculptStartingDist;
    Vector3 currentSculptStartingPos;
    /// <summary>
    /// Step applied on the last frame; heights are reapplied only when a new step differs from it.
    /// </summary>
    int previousSculptingHeightChange;
    /// <summary>
    /// In VERTEX mode, the last step that left every layer's neighbour count unchanged; a step that
    /// changes a count rolls back to this value.
    /// </summary>
    int lastValidSculptingHeightChange;
    /// <summary>
    /// Layers moved by WHOLE, SIDE and CORNER drags.
    /// </summary>
    List<FloorTileLayer> sculptingFloorTileLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Layer and corner pairs moved by a VERTEX drag. StartSculpt fills only one of the two lists,
    /// and CompleteSculpting empties both.
    /// </summary>
    List<FloorTileLayerCorner> sculptingVertexFloorTileLayers = new List<FloorTileLayerCorner>();

    InteractionFeedback interactionFeedback = new InteractionFeedback();
    HighlightOverlayGroup mainOverlayGroup;

    public InputSculptState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void UnInitGame()
    {
        // Empties the drag lists without restoring heights and leaves the mode and isSculpting as
        // they are.
        base.UnInitGame();
        sculptingFloorTileLayers.Clear();
        sculptingVertexFloorTileLayers.Clear();
        interactionFeedback = new InteractionFeedback();
    }

    public override void Enter()
    {
        base.Enter();

        // Overlay group 0 is fetched on each entry and handed back in Exit.
        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit()
    {
        base.Exit();

        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        mainOverlayGroup = null;
    }

    public override void OnLeftMouseDown()
    {
        // With no layer under the pointer, a press does nothing at all, not even a toast.
        if (currentFloorTileLayer != null)
        {
            string reason = "";

            // CanSculpt is called only on a floor hit, so when the hit is not floor the toast
            // shows an empty reason.
            if (currentHitType == InputManager.TerrainHitType.FLOOR && currentFloorTileLayer.CanSculpt(ref reason))
            {
                StartSculpt();
            }
            else
            {
                GameUI.instance.ActivateInfoToast(InfoToast.Type.ERROR, "CAN'T SCULPT", reason);
            }
        }
    }

    public override void OnLeftMouseUp()
    {
        // Only a release that ends a drag completes it, so a click that started none records no
        // command.
        if (isSculpting)
        {
            CompleteSculpting();
        }
    }

    public override void OnScrollLeft()
    {
        // Scrolling steps the sculpt mode backwards or forwards.
        ChangeSculptIndex(-1);
    }

    public override void OnScrollRight()
    {
        ChangeSculptIndex(1);
    }

    public override void Update()
    {
        if (isSculpting)
        {
            // Heights change before the highlight is rebuilt, so the overlay drawn this frame
            // follows this frame's heights.
            UpdateSculpt();
        }

        UpdateHighlight();
    }

    /// <summary>
    /// Returns false when the cancel was used to abort a drag, and true when no drag was active.
    /// </summary>
    public override bool Cancel()
    {
        if (isSculpting)
        {
            CancelSculpting();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steps the mode by one and wraps at both ends. For example, stepping back from WHOLE (0)
    /// gives the last member, SIDE_SNAP (5). The mode stays fixed while dragging, as the corner and
    /// side do.
    /// </summary>
    void ChangeSculptIndex(int change)
    {
        if (isSculpting)
        {
            return;
        }
        // Six members give valid indices 0–5. The wrap relies on the values running from 0 with no
        // gaps.
        int count     = System.Enum.GetNames(typeof(SculptMode)).Length;
        int index     = (int) sculptMode + change;
        if (index < 0)
        {
            index = count - 1;
        }
        else if (index >= count)
        {
            index = 0;
        }
        ChangeMode((SculptMode)index);
    }

    /// <summary>
    /// Unlike ChangeSculptIndex this does not check isSculpting, so a call during a drag changes
    /// the mode that UpdateSculpt uses from the next frame.
    /// </summary>
    public void ChangeMode(SculptMode sculptMode)
    {
        this.sculptMode = sculptMode;

        if (onModeChanged != null)
        {
            onModeChanged(sculptMode);
        }
    }

    void ChangeSculptSize(int change)//Unused currently
    {
        // Clamps the size to 1..5; for example, 4 + 3 = 7 is clamped to 5.
        sculptCount += change;
        if (sculptCount < 1)
        {
            sculptCount = 1;
        }

        if (sculptCount > 5)
        {
            sculptCount = 5;
        }
    }

    void StartSculpt()
    {
        isSculpting = true;
        // Both trackers start at zero, so the first nonzero step is applied and a VERTEX rollback
        // returns to the stored heights.
        previousSculptingHeightChange = lastValidSculptingHeightChange = 0;

        currentSculptMousePosition = Input.mousePosition;
        // The z of WorldToScreenPoint is the point's depth in front of the camera; it becomes the
        // depth for every pointer projection in this drag.
        currentSculptStartingDist = CameraManager.instance.cam.WorldToScreenPoint(currentTerrainInputPosition).z;
        currentSculptStartingPos = CameraManager.instance.cam.ScreenToWorldPoint(new Vector3(currentSculptMousePosition.x, currentSculptMousePosition.y, currentSculptStartingDist));

        if (sculptMode == SculptMode.VERTEX)
        {
            // The vertex set is the core layer plus same-height neighbours at this corner; each
            // one snapshots its height so every step is applied from where the drag began.
            sculptCornerIndex          = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);
            sculptingVertexFloorTileLayers = GetVertexSculptLayers(currentFloorTileLayer, sculptCornerIndex);
            for (int f = 0; f < sculptingVertexFloorTileLayers.Count; f++)
            {
                sculptingVertexFloorTileLayers[f].layer.StoreCurrentHeight(true);
            }
        }
        else if (sculptMode == SculptMode.RESET)
        {
            // A reset drag stores no heights and leaves both lists empty, so completing it sends
            // an empty height list.
            isPaintingReset = true;
        }
        else
        {
            // Only the layer under the pointer is sculpted in these modes.
            sculptingFloorTileLayers = new List<FloorTileLayer>();
            sculptingFloorTileLayers.Add(currentFloorTileLayer);
            for (int f = 0; f < sculptingFloorTileLayers.Count; f++)
            {
                // The snapshot lets each frame's step be applied from the start heights instead of
                // adding up, and lets Cancel restore them.
                sculptingFloorTileLayers[f].StoreCurrentHeight(true);
            }

            if (sculptMode == SculptMode.CORNER)
            {
                sculptCornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);
            }
            else if (sculptMode == SculptMode.SIDE)
            {
                sculptSideIndex = Game.instance.floorData.GetSideIndex(currentTerrainInputPosition);
            }
        }
    }

    void UpdateSculpt()
    {
        // The pointer keeps the starting depth, so its world position lies on the same
        // camera-depth plane as the anchor.
        Vector3 pointerScreenPosition = new Vector3(currentPointerPosition.x, currentPointerPosition.y, currentSculptStartingDist);
        Vector3 pointerWorldPosition  = CameraManager.instance.cam.ScreenToWorldPoint(pointerScreenPosition);
        if (isPaintingReset)
        {
            // A command is recorded on every frame the pointer rests on a sculptable layer, not
            // once per layer.
            if (currentFloorTileLayer != null && currentFloorTileLayer.CanSculpt())
            {
                Game.instance.RecordUserCommand(new DoSculptResetUserCommand(currentFloorTileLayer), Player.me);
            }
        }
        else
        {
            // The world rise is scaled by 19 and cut toward zero, with a dead zone. A rise of 0.1
            // gives 1.9 and a step of 1. A rise of 0.05 gives 0.95, and exactly 1.0 also gives 0.
            // A drop of 0.2 gives -3.8, which CeilToInt turns into -3.
            float rawHeightChange  = (pointerWorldPosition.y - currentSculptStartingPos.y) * 19f;
            int   heightChangedInt = 0;
            if (rawHeightChange > 1f)
            {
                heightChangedInt = Mathf.FloorToInt(rawHeightChange);
            }
            else if (rawHeightChange < -1f)
            {
                heightChangedInt = Mathf.CeilToInt(rawHeightChange);
            }

            // While the step is unchanged nothing is reapplied, though occupier visibility below
            // is still set every frame.
            if (heightChangedInt != previousSculptingHeightChange)
            {
                switch (sculptMode)
                {
                    case SculptMode.VERTEX:
                    {
                        // Neighbour counts are read before the change so a step that alters any
                        // layer's neighbour links can be detected and undone.
                        List<int> neighbourCounts =
                        new List<int>();
                        int count = sculptingVertexFloorTileLayers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            FloorTileLayerCorner layerCorner = sculptingVertexFloorTileLayers[i];
                            neighbourCounts.Add(layerCorner.layer.GetNeighbours().Count);
                        }

                        for (int i = 0; i < count; i++)
                        {
                            FloorTileLayerCorner layerCorner = sculptingVertexFloorTileLayers[i];
                            // Corners that fail CanSetToHeight are skipped, both here and in the
                            // rollback.
                            if (layerCorner.layer.CanSetToHeight(layerCorner.cornerIndex))
                            {
                                layerCorner.layer.AdjustCornerHeightFromStored(layerCorner.cornerIndex, heightChangedInt);
                            }
                        }

                        bool allLayersMatchNeighbourCount = true;
                        for (int i = 0; i < count; i++)
                        {
                            if (sculptingVertexFloorTileLayers[i].layer.GetNeighbours().Count != neighbourCounts[i])
                            {
                                allLayersMatchNeighbourCount = false;
                                break;
                            }
                        }

                        if (allLayersMatchNeighbourCount)
                        {
                            lastValidSculptingHeightChange = heightChangedInt;
                        }
                        else
                        {
                            // Rolls back to the last valid step. For example, with steps 1 and 2
                            // valid and 3 changing a count, the corners return to stored + 2.
                            // previousSculptingHeightChange still becomes 3, so nothing is retried
                            // until the step changes again.
                            for (int i = 0; i < count; i++)
                            {
                                FloorTileLayerCorner layerCorner = sculptingVertexFloorTileLayers[i];
                                if (layerCorner.layer.CanSetToHeight(layerCorner.cornerIndex))
                                {
                                    layerCorner.layer.AdjustCornerHeightFromStored(layerCorner.cornerIndex,
                                        lastValidSculptingHeightChange);
                                }
                            }
                        }
                    }
                        break;
                    case SculptMode.CORNER:
                    {
                        //Sculpt only one corner
                        int count = sculptingFloorTileLayers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
                            if (floorTileLayer.CanSetToHeight(sculptCornerIndex))
                            {
                                //Ctrl key to force no snapping
                                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                                {
                                    floorTileLayer.AdjustCornerHeightFromStored(sculptCornerIndex, heightChangedInt);
                                }
                                else
                                {
                                    // Snapping compares the target height (stored + step) with
                                    // every layer of each tile that meets this corner. It starts
                                    // from no change, whose distance is |step|, and takes any
                                    // neighbour corner strictly closer. Example: stored 10 and
                                    // step 3 give a target of 13 and a starting distance of 3; a
                                    // neighbour at 12 (distance 1) wins and the change is 2. A
                                    // neighbour at 14 is also 1 away but not strictly closer, so
                                    // the first match is kept. With no neighbour within 3, the
                                    // corner stays at 10.
                                    List<FloorIntVector2Corner> neighbourCorners =
                                        FloorIntVector2.GetNeighbourCorners(sculptCornerIndex);
                                    int closestHeightDiff = heightChangedInt < 0 ? -heightChangedInt : heightChangedInt;
                                    int bestHeight = floorTileLayer.storedHeightData[sculptCornerIndex];

                                    int cornerCount = neighbourCorners.Count;
                                    for (int j = 0; j < cornerCount; j++)
                                    {
                                        FloorIntVector2 coord       = floorTileLayer.coord + neighbourCorners[j].coord;
                                        int             cornerIndex = neighbourCorners[j].cornerIndex;
                                        FloorTile       neighbourFT =
                                            Game.instance.floorData.GetFloorTile(coord);
                                        if (neighbourFT != null)
                                        {
                                            int neighbourLayerCount = neighbourFT.layers.Count;
                                            for (int k = 0; k < neighbourLayerCount; k++)
                                            {
                                                FloorTileLayer neighbourLayer = neighbourFT.layers[k];
                                                int difference = neighbourLayer.renderUpperHeightData[cornerIndex]
                                                                 - (floorTileLayer.storedHeightData[sculptCornerIndex]
                                                                    + heightChangedInt);
                                                if (difference < 0)
                                                {
                                                    difference = -difference;
                                                }

                                                if (difference < closestHeightDiff)
                                                {
                                                    closestHeightDiff = difference;
                                                    bestHeight = neighbourLayer.renderUpperHeightData[cornerIndex];
                                                }
                                            }
                                        }
                                    }

                                    // The change is measured from the stored height, so it can be
                                    // zero even while the pointer has moved.
                                    int heightChange = bestHeight - floorTileLayer.storedHeightData[sculptCornerIndex];
                                    floorTileLayer.AdjustCornerHeightFromStored(sculptCornerIndex, heightChange);
                                }
                            }
                        }
                    }
                        break;
                    case SculptMode.SIDE:
                    {
                        //CHANGE EDGE
                        int count = sculptingFloorTileLayers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
                            // The parameterless check covers the layer rather than a single
                            // corner.
                            if (floorTileLayer.CanSetToHeight())
                            {
                                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                                {
                                    // Ctrl moves the whole side by the raw step.
                                    floorTileLayer.AdjustSideHeightFromStored(sculptSideIndex, heightChangedInt);
                                }
                                else
                                {
                                    // The side index picks the two corners on that edge; with an
                                    // index outside 0–3 the list stays empty.
                                    List<int> startingIndexes = new List<int>();
                                    if (sculptSideIndex == 0)
                                    {
                                        startingIndexes.Add(0);
                                        startingIndexes.Add(1);
                                    }
                                    else if (sculptSideIndex == 1)
                                    {
                                        startingIndexes.Add(1);
                                        startingIndexes.Add(3);
                                    }
                                    else if (sculptSideIndex == 2)
                                    {
                                        startingIndexes.Add(0);
                                        startingIndexes.Add(2);
                                    }
                                    else if (sculptSideIndex == 3)
                                    {
                                        startingIndexes.Add(2);
                                        startingIndexes.Add(3);
                                    }

                                    List<int> bestHeightChangeRef = new List<int>();

                                    int startingIndexCount = startingIndexes.Count;
                                    // Each corner of the side snaps on its own with the same rule
                                    // as CORNER mode, so the two ends can land at different
                                    // heights.
                                    for (int k = 0; k < startingIndexCount; k++)
                                    {
                                        int       sculptIndex       = startingIndexes[k];
                                        int       closestHeightDiff = heightChangedInt < 0 ? -heightChangedInt : heightChangedInt;
                                        int       bestHeight        = floorTileLayer.storedHeightData[sculptIndex];
                                        var       neighbourCorners  = FloorIntVector2.GetNeighbourCorners(sculptIndex);
                                        int       neighbourCornerCount = neighbourCorners.Count;

                                        for (int j = 0; j < neighbourCornerCount; j++)
                                        {
                                            var coord       = floorTileLayer.coord + neighbourCorners[j].coord;
                                            var cornerIndex = neighbourCorners[j].cornerIndex;
                                            var neighbourFT =
                                                Game.instance.floorData.GetFloorTile(coord);
                                            if (neighbourFT != null)
                                            {
                                                int neighbourLayerCount =
                                                    neighbourFT.layers.Count;
                                                for (int m = 0; m < neighbourLayerCount; m++)
                                                {
                                                    var neighbourLayer =
                                                        neighbourFT.layers[m];

                                                    var difference =
                                                        neighbourLayer.renderUpperHeightData[cornerIndex] -
                                                        (floorTileLayer.storedHeightData[sculptIndex] +
                                                         heightChangedInt);
                                                    if (difference < 0)
                                                    {
                                                        difference = -difference;
                                                    }

                                                    if (difference < closestHeightDiff)
                                                    {
                                                        closestHeightDiff = difference;
                                                        bestHeight =
                                                            neighbourLayer.renderUpperHeightData[cornerIndex];
                                                    }
                                                }
                                            }
                                        }

                                        bestHeightChangeRef.Add(bestHeight -
                                                                floorTileLayer.storedHeightData[sculptIndex]);
                                    }

                                    // The changes line up with startingIndexes by position, so
                                    // both corners of the side are adjusted in a single call.
                                    floorTileLayer.AdjustCornerHeightFromStored(startingIndexes, bestHeightChangeRef);
                                }
                            }
                        }
                    }
                        break;
                    case SculptMode.WHOLE:
                        //sculptmode whole
                        int wholeCount = sculptingFloorTileLayers.Count;
                        for (int i = 0; i < wholeCount; i++)
                        {
                            FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
                            // Layers with an occupier or any road are left where they are; this
                            // mode checks these instead of CanSetToHeight.
                            if (floorTileLayer.occupier == null && floorTileLayer.GetRoadCount() == 0)
                            {
                                floorTileLayer.AdjustWholeHeightFromStored(heightChangedInt);
                            }
                        }

                        break;
                }
            }

            // Occupier visibility follows the raw step on every frame: hidden while it is nonzero
            // and shown at zero. After a VERTEX rollback it still follows the raw step, not the
            // step that was kept.
            previousSculptingHeightChange = heightChangedInt;
            int sculptingFloorTileLayersCount = sculptingFloorTileLayers.Count;
            for (int i = 0; i < sculptingFloorTileLayersCount; i++)
            {
                sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(previousSculptingHeightChange == 0);
            }

            int sculptingVertexFloorTileLayersCount = sculptingVertexFloorTileLayers.Count;
            for (int i = 0; i < sculptingVertexFloorTileLayersCount; i++)
            {
                sculptingVertexFloorTileLayers[i].layer
                    .SetEnvironmentOccupierVisibility(previousSculptingHeightChange == 0);
            }
        }
    }

    void UpdateHighlight()
    {
        // The overlay is rebuilt from empty each frame, so an early return below leaves nothing
        // drawn, or only part of it.
        mainOverlayGroup.Clear();

        if (currentFloorTileLayer != null && currentHitType == InputManager.TerrainHitType.FLOOR)
        {
            string reason = "";
            if (currentFloorTileLayer.CanSculpt(ref reason))
            {
                if (sculptMode == SculptMode.CORNER)
                {
                    int cornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);
                    // During a drag the highlight stays on the corner being dragged, and
                    // CanSetToHeight is checked only before the drag starts.
                    if (isSculpting)
                    {
                        cornerIndex = sculptCornerIndex;
                    }
                    else
                    {
                        if (!currentFloorTileLayer.CanSetToHeight(cornerIndex))
                        {
                            return;
                        }
                    }

                    // Stays SculptWhole if the index is outside 0–3.
                    TerrainOverlayTypeId typeId = TerrainOverlayTypeId.SculptWhole;
                    switch (cornerIndex)
                    {
                        case 0:
                            typeId = TerrainOverlayTypeId.SculptCornerTL;
                            break;
                        case 1:
                            typeId = TerrainOverlayTypeId.SculptCornerTR;
                            break;
                        case 2:
                            typeId = TerrainOverlayTypeId.SculptCornerBL;
                            break;
                        case 3:
                            typeId = TerrainOverlayTypeId.SculptCornerBR;
                            break;
                    }

                    if (isSculpting)
                    {
                        mainOverlayGroup.Add(sculptingFloorTileLayers, typeId);
                    }
                    else
                    {
                        mainOverlayGroup.Add(currentFloorTileLayer, typeId);
                    }

                    // The hint names the Ctrl key through its localized hotkey string.
                    Tooltip2UI.instance.Activate(sculptMode, Tooltip2UI.State.SCULPT,
                        "Hold [" + LocalizationManager.GetTranslation("CtrlKey").ToHotkey() +
                        "] to turn off snapping");
                }
                else if (sculptMode == SculptMode.SIDE)
                {
                    int sideIndex = Game.instance.floorData.GetSideIndex(currentTerrainInputPosition);
                    if (isSculpting)
                    {
                        sideIndex = sculptSideIndex;
                    }

                    List<int> checkCornerIndexes = new List<int>();
                    if (sideIndex == 0)
                    {
                        checkCornerIndexes.Add(0);
                        checkCornerIndexes.Add(1);
                    }
                    else if (sideIndex == 1)
                    {
                        checkCornerIndexes.Add(1);
                        checkCornerIndexes.Add(3);
                    }
                    else if (sideIndex == 2)
                    {
                        checkCornerIndexes.Add(0);
                        checkCornerIndexes.Add(2);
                    }
                    else if (sideIndex == 3)
                    {
                        checkCornerIndexes.Add(2);
                        checkCornerIndexes.Add(3);
                    }

                    // Both corners of the side must be settable, both during and before a drag.
                    for (int i = 0; i < checkCornerIndexes.Count; i++)
                    {
                        if (!currentFloorTileLayer.CanSetToHeight(checkCornerIndexes[i]))
                        {
                            return;
                        }
                    }

                    TerrainOverlayTypeId typeId = TerrainOverlayTypeId.SculptWhole;
                    // Maps side 0, 1, 2 and 3 to the north, east, west and south overlays.
                    switch (sideIndex)
                    {
                        case 0:
                            typeId = TerrainOverlayTypeId.SculptSideNorthInvalid;
                            break;
                        case 1:
                            typeId = TerrainOverlayTypeId.SculptSideEastInvalid;
                            break;
                        case 2:
                            typeId = TerrainOverlayTypeId.SculptSideWestInvalid;
                            break;
                        case 3:
                            typeId = TerrainOverlayTypeId.SculptSideSouthInvalid;
                            break;
                    }

                    if (isSculpting)
                    {
                        mainOverlayGroup.Add(sculptingFloorTileLayers, typeId);
                    }
                    else
                    {
                        mainOverlayGroup.Add(currentFloorTileLayer, typeId);
                    }

                    Tooltip2UI.instance.Activate(sculptMode, Tooltip2UI.State.SCULPT,
                        "Hold [" + LocalizationManager.GetTranslation("CtrlKey").ToHotkey() +
                        "] to turn off snapping");
                }
                else if (sculptMode == SculptMode.WHOLE)
                {
                    if (isSculpting)
                    {
                        mainOverlayGroup.Add(sculptingFloorTileLayers, TerrainOverlayTypeId.SculptWhole);
                    }
                    else
                    {
                        mainOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.SculptWhole);
                    }

                    Tooltip2UI.instance.Activate(sculptMode, Tooltip2UI.State.SCULPT, "");
                }
                else if (sculptMode == SculptMode.VERTEX)
                {
                    List<FloorTileLayerCorner> currentSculptingVertexLayers;
                    if (isSculpting)
                    {
                        // During a drag the set captured at the start is reused; otherwise it is
                        // rebuilt for the corner under the pointer on each frame.
                        currentSculptingVertexLayers = sculptingVertexFloorTileLayers;
                    }
                    else
                    {
                        currentSculptingVertexLayers = GetVertexSculptLayers(currentFloorTileLayer,
                            Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition));
                    }

                    // The CanSetToHeight check uses each entry's own layer and corner index. One
                    // failing corner aborts the loop with part of the overlay drawn.
                    int currentVertexLayersCount = currentSculptingVertexLayers.Count;
                    for (int i = 0; i < currentVertexLayersCount; i++)
                    {
                        TerrainOverlayTypeId typeId = TerrainOverlayTypeId._None;
                        if (!currentSculptingVertexLayers[i].layer.CanSetToHeight(currentSculptingVertexLayers[i].cornerIndex))
                        {
                            return;
                        }

                        switch (currentSculptingVertexLayers[i].cornerIndex)
                        {
                            case 0:
                                typeId = TerrainOverlayTypeId.SculptCornerTL;
                                break;
                            case 1:
                                typeId = TerrainOverlayTypeId.SculptCornerTR;
                                break;
                            case 2:
                                typeId = TerrainOverlayTypeId.SculptCornerBL;
                                break;
                            case 3:
                                typeId = TerrainOverlayTypeId.SculptCornerBR;
                                break;
                        }

                        mainOverlayGroup.Add(currentSculptingVertexLayers[i].layer, typeId);
                    }
                }
                else if (sculptMode == SculptMode.RESET)
                {
                    // A reset shows the whole-layer overlay and hides the tooltip.
                    mainOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.SculptWhole);

                    Tooltip2UI.instance.Deactivate();
                }
            }
            else
            {
                // An unsculptable layer shows the invalid tooltip with the reason CanSculpt gave.
                Tooltip2UI.instance.Activate(sculptMode, Tooltip2UI.State.INVALID_SCULPT, reason);
            }
        }
    }

    /// <summary>
    /// Builds the vertex set: the core layer at the given corner first, then every layer on each
    /// neighbouring tile whose matching corner has the same rendered upper height. The result
    /// always holds at least the core entry.
    /// </summary>
    public static List<FloorTileLayerCorner> GetVertexSculptLayers(FloorTileLayer coreLayer, int cornerIndex)
    {
        List<FloorTileLayerCorner>
            returned = new List<FloorTileLayerCorner>();

        returned.Add(new FloorTileLayerCorner(coreLayer, cornerIndex)); //核心tile

        int coreHeight = coreLayer.renderUpperHeightData[cornerIndex];

        List<FloorIntVector2Corner> neighbours = FloorIntVector2.GetNeighbourCorners(cornerIndex);
        int count = neighbours.Count;
        for (int i = 0; i < count; i++)
        {
            FloorIntVector2Corner corner  = neighbours[i];
            int                   neighbourCornerIndex = corner.cornerIndex;
            FloorTile             floorTile            = Game.instance.floorData.GetFloorTile(coreLayer.coord + corner.coord);
            if (floorTile != null)
            {
                for (int j = 0; j < floorTile.layers.Count; j++)
                {
                    FloorTileLayer floorTileLayer = floorTile.layers[j];
                    // For example, with the core corner at height 6 and neighbour layers at 6 and
                    // 9 on that vertex, only the one at 6 joins; layers at other heights stay put.
                    if (floorTileLayer.renderUpperHeightData[neighbourCornerIndex] == coreHeight)
                    {
                        returned.Add(new FloorTileLayerCorner(floorTileLayer, neighbourCornerIndex));//添加邻居同高tile
                    }
                }
            }
        }

        return returned;
    }

    void CancelSculpting()
    {
        // Restores every sculpted layer to its snapshot and shows its occupiers again. Completing
        // afterwards records these restored heights in game mode. A reset drag has empty lists, so
        // nothing is restored.
        int count = sculptingFloorTileLayers.Count;
        for (int i = 0; i < count; i++)
        {
            sculptingFloorTileLayers[i].ResetFromStoredHeight();
            sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(true);
        }

        int vertexCount = sculptingVertexFloorTileLayers.Count;
        for (int i = 0; i < vertexCount; i++)
        {
            sculptingVertexFloorTileLayers[i].layer.ResetFromStoredHeight();
            sculptingVertexFloorTileLayers[i].layer.SetEnvironmentOccupierVisibility(true);
        }

        CompleteSculpting();
    }

    void CompleteSculpting()
    {
        isSculpting    = false;
        isPaintingReset = false;

        // Merges both lists; only the one matching the drag's mode holds layers.
        List<FloorTileLayer> layers = new List<FloorTileLayer>();
        layers.AddRange(sculptingFloorTileLayers);
        int count = sculptingVertexFloorTileLayers.Count;
        for (int i = 0; i < count; i++)
        {
            layers.Add(sculptingVertexFloorTileLayers[i].layer);
        }

        List<FloorTileLayerHeightRef> floorTileLayerHeightRefs = new List<FloorTileLayerHeightRef>();

        int layerCount = layers.Count;
        for (int i = 0; i < layerCount; i++)
        {
            FloorTileLayer floorTileLayer = layers[i];
            // Copies the four corner heights so the command keeps values rather than the layer's
            // live array.
            int[] newHeightData = new int[4];
            System.Array.Copy(floorTileLayer.renderUpperHeightData, newHeightData, newHeightData.Length);

            floorTileLayerHeightRefs.Add(new FloorTileLayerHeightRef()
            {
                layerRef     = floorTileLayer.GetRef(),
                cornerHeights = newHeightData,
            });

            // The snapshot is dropped only after the final heights have been read.
            floorTileLayer.ClearStoredHeight();
        }

        // In game mode the heights go out as a command from the local player and are not confirmed
        // here; in other modes each layer confirms its heights directly.
        if (Game.instance.mode == Game.Mode.GAME)
        {
            Game.instance.RecordUserCommand(new DoSculptUserCommand(floorTileLayerHeightRefs), Player.me);
        }
        else
        {
            for (int i = 0; i < layerCount; i++)
            {
                layers[i].ConfirmUpperHeights(true);
            }
        }

        // Emptying both lists keeps the next drag, Cancel and the visibility loops from touching
        // these layers again.
        sculptingFloorTileLayers.Clear();
        sculptingVertexFloorTileLayers.Clear();
    }
}
