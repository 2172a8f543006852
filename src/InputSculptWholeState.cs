/*
 * Handles a whole-layer-only sculpt drag. A press over a floor layer starts it when CanSculpt
 * allows or the developer-tools Shift key is held, but never during replay. Each Update raises or
 * lowers the whole layer from its stored heights by the same stepped amount InputSculptState uses.
 * Release records a DoSculptUserCommand in game mode, or confirms the heights otherwise. The
 * overlay group comes from Enter; Exit hides the tooltip and hands the group back before the base
 * exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputSculptWholeState : InputBaseState
{
    bool isSculpting;
    /// <summary>
    /// Set at drag start; the anchor below is built from it.
    /// </summary>
    Vector3 currentSculptMousePosition;
    float currentSculptStartingDist;
    /// <summary>
    /// World point of the press at the starting depth; vertical pointer movement is measured from
    /// here.
    /// </summary>
    Vector3 currentSculptStartingPos;
    int previousSculptingHeightChange;
    int lastValidSculptingHeightChange;
    /// <summary>
    /// Holds only the layer pressed; it is cleared and refilled at each drag start.
    /// </summary>
    List<FloorTileLayer>     sculptingFloorTileLayers = new List<FloorTileLayer>();

    HighlightOverlayGroup mainOverlayGroup;

    public InputSculptWholeState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Enter()
    {
        base.Enter();

        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit()
    {
        Tooltip2UI.instance.Deactivate();

        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        mainOverlayGroup = null;

        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        // Presses do nothing during replay playback.
        if (Game.instance.playbackMode == Game.PlaybackMode.REPLAY)
        {
            return;
        }

        string reason = "";

        // Holding Shift in the developer tools bypasses CanSculpt. The reason is empty when the
        // hit is not floor or there is no layer.
        if (currentHitType == InputManager.TerrainHitType.FLOOR && currentFloorTileLayer != null &&
            (currentFloorTileLayer.CanSculpt(ref reason) || ResourceSingleton<DevTools>.Instance.IsShift()))
        {
            StartSculpt();
        }
        else
        {
            GameUI.instance.ActivateInfoToast(InfoToast.Type.ERROR, "CAN'T SCULPT", reason);
        }
    }

    public override void OnLeftMouseUp()
    {
        if (isSculpting)
        {
            CompleteSculpting();
        }
    }

    public override void Update()
    {
        if (isSculpting)
        {
            UpdateSculpt();
        }

        UpdateHighlight();
    }

    public override bool Cancel()
    {
        if (isSculpting)
        {
           CancelSculpting();
            return false;
        }

        return true;
    }

    void UpdateHighlight()
    {
        mainOverlayGroup.Clear();

        if (currentFloorTileLayer != null && currentHitType == InputManager.TerrainHitType.FLOOR)
        {
            string reason = "";
            // Recomputed each frame so the overlay and tooltip follow the layer under the pointer.
            bool canSculpt = currentFloorTileLayer.CanSculpt(ref reason) ||
                             ResourceSingleton<DevTools>.Instance.IsShift();
            // During a drag the dragged layer is highlighted and the tooltip is hidden.
            if (isSculpting)
            {
                mainOverlayGroup.Add(sculptingFloorTileLayers, TerrainOverlayTypeId.SculptWhole);

                Tooltip2UI.instance.Deactivate();
            }
            else
            {
                mainOverlayGroup.Add(currentFloorTileLayer, canSculpt ? TerrainOverlayTypeId.SculptWholeValid : TerrainOverlayTypeId.SculptWholeInvalid);

                // The reason text appears only while the developer tools are on.
                Tooltip2UI.instance.Activate(InputSculptState.SculptMode.WHOLE, canSculpt ? Tooltip2UI.State.SCULPT : Tooltip2UI.State.INVALID_SCULPT, ResourceSingleton<DevTools>.Instance.isOn ? reason : "");
            } 
        }
    }

    void StartSculpt()
    {
        isSculpting = true;

        currentSculptMousePosition = Input.mousePosition;
        currentSculptStartingDist = CameraManager.instance.cam.WorldToScreenPoint(currentTerrainInputPosition).z;
        currentSculptStartingPos = CameraManager.instance.cam.ScreenToWorldPoint(new Vector3(currentSculptMousePosition.x, currentSculptMousePosition.y, currentSculptStartingDist));

        sculptingFloorTileLayers.Clear();
        sculptingFloorTileLayers.Add(currentFloorTileLayer);
        for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
        {
            sculptingFloorTileLayers[i].StoreCurrentHeight(true);
        }
    }

    void UpdateSculpt()
    {
        Vector3 pointerScreenPosition = new Vector3(currentPointerPosition.x, currentPointerPosition.y, currentSculptStartingDist);
        Vector3 pointerWorldPosition = CameraManager.instance.cam.ScreenToWorldPoint(pointerScreenPosition);

        // Same mapping as InputSculptState: a rise of 0.1 becomes a step of 1, and anything up to
        // a distance of 1 after scaling gives 0.
        float rawHeightChange = (pointerWorldPosition.y - currentSculptStartingPos.y) * 19f;

        int heightChangedInt = 0;
        if (rawHeightChange > 1f)
        {
            heightChangedInt = Mathf.FloorToInt(rawHeightChange);
        }
        else if (rawHeightChange < -1f)
        {
            heightChangedInt = Mathf.CeilToInt(rawHeightChange);
        }

        // Applied on every frame, not only when the step changes; occupier visibility is not
        // changed during the drag.
        int count = sculptingFloorTileLayers.Count;
        for (int i = 0; i < count; i++)
        {
            FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
            // Layers with an occupier or any road stay where they are.
            if (floorTileLayer.occupier == null && floorTileLayer.GetRoadCount() == 0)
            {
                floorTileLayer.AdjustWholeHeightFromStored(heightChangedInt);
            }
        }
    }

    void CancelSculpting()
    {
        // Restores the snapshot, then completes, which in game mode records these restored
        // heights.
        int count = sculptingFloorTileLayers.Count;
        for (int i = 0; i < count; i++)
        {
            sculptingFloorTileLayers[i].ResetFromStoredHeight();
            sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(true);
        }

        CompleteSculpting();
    }

    void CompleteSculpting()
    {
        isSculpting = false;

        List<FloorTileLayerHeightRef> floorTileLayerHeightRefs = new List<FloorTileLayerHeightRef>();

        int count = sculptingFloorTileLayers.Count;
        for (int i = 0; i < count; i++)
        {
            FloorTileLayer floorTileLayer = sculptingFloorTileLayers[i];
            // Copies the four corner heights so the command keeps values rather than the layer's
            // live array.
            int[] newHeightData = new int[4];
            System.Array.Copy(floorTileLayer.renderUpperHeightData, newHeightData, newHeightData.Length);

            floorTileLayerHeightRefs.Add(new FloorTileLayerHeightRef()
            {
                layerRef = floorTileLayer.GetRef(),
                cornerHeights = newHeightData,
            });

            floorTileLayer.ClearStoredHeight();
        }

        if (Game.instance.mode == Game.Mode.GAME)
        {
            Game.instance.RecordUserCommand(new DoSculptUserCommand(floorTileLayerHeightRefs), Player.me);
        }
        else
        {
            for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
            {
                sculptingFloorTileLayers[i].ConfirmUpperHeights(true);
            }
        }

        sculptingFloorTileLayers.Clear();
    }
}
