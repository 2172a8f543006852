/*
 * Implements an input state that removes flora, natural resources and water content from terrain
 * while the left mouse button is held. Without Control it clears every land layer and top water
 * layer within the brush radius of the hovered tile, every frame the button is down. With Control
 * it clears only the hovered layer. Four public filter flags are turned into an entity-type set
 * and a flora-category set for each clear, and a projector follows the cursor to show the brush,
 * hidden while Control is held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodClearEntitiesState : InputBaseState {
    public static event Action<float> onBrushSizeChanged;

    /// <summary>
    /// Brush radius in tiles. SetBrushSize keeps it at 1 or more, and also copies it to the map
    /// editor projector's orthographic size.
    /// </summary>
    public float currentBrushSize = 2.0f;

    public bool isFloraFloraFilterOn = true;
    public bool isFloraRocksFilterOn = true;
    public bool isNaturalResourcesFilterOn = true;
    public bool isFishFilterOn = true;

    /// <summary>
    /// Scales the raw scroll wheel axis when the scale hotkey is held.
    /// </summary>
    private const float SCALE_MULTIPLIER = 0.7f;

    /// <summary>
    /// Reused on every call: GetTypeHash and GetFloraHash clear and refill these sets and hand back
    /// the same instances.
    /// </summary>
    private HashSet<EntityInfo.Type> typeHash = new HashSet<EntityInfo.Type>();
    private HashSet<Flora.Category> floraCategoryHash = new HashSet<Flora.Category>();

    public InputGodClearEntitiesState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug) {
    }

    public override void Enter() {
        base.Enter();
        GameRender.instance.godSculptPrj.gameObject.SetActive(true);
        // A change of 0 reapplies the clamp and pushes the current size to the projector and to
        // listeners on entry.
        ChangeBrushSize(0);
    }

    public override void Exit() {
        GameRender.instance.godSculptPrj.gameObject.SetActive(false);
    }

    public override void OnScrollLeft() {
        ChangeBrushSize(-0.2f);
    }

    public override void OnScrollRight() {
        ChangeBrushSize(0.2f);
    }

    public override void Update() {
        UpdateProjector();

        // While the hotkey is held, the wheel resizes the brush smoothly, alongside the fixed 0.2
        // steps from OnScrollLeft and OnScrollRight.
        if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.MapEditorChangeScale])) {
            ChangeBrushSize(Input.GetAxis("Mouse ScrollWheel") * SCALE_MULTIPLIER);
        }

        // GetMouseButton is true on every frame the button is held, so clearing repeats while the
        // pointer drags.
        if (Input.GetMouseButton(0)) {

            if (IsControlPressed()) {

                DoIndLayerClear();
            }
            else {
                DoPaintClearEntities();
            }
        }
    }

    public override InputManager.TerrainHitMode GetTerrainHitMode() {
        return InputManager.TerrainHitMode.BOTH;
    }

    private void UpdateProjector() {
        // The brush projector is hidden in Control mode, where only the single hovered layer is
        // cleared.
        GameRender.instance.godSculptPrj.gameObject.SetActive(!IsControlPressed());

        Vector3 projectorPosition = GameRender.instance.godSculptPrj.position;
        projectorPosition.x = currentTerrainInputPosition.x;
        projectorPosition.z = currentTerrainInputPosition.z;
        // Placed 20 units above the hit point, directly over the cursor.
        projectorPosition.y = currentTerrainInputPosition.y + 20f;
        
        GameRender.instance.godSculptPrj.transform.position = projectorPosition;
    }

    private void ChangeBrushSize(float change) {
        SetBrushSize(this.currentBrushSize + change);
    }

    /// <summary>
    /// Example: a size of 0.6 is raised to 1. The event fires on every call, even if the size did
    /// not change.
    /// </summary>
    public void SetBrushSize(float size) {
        currentBrushSize = size;
        if (currentBrushSize < 1) {
            this.currentBrushSize = 1;
        }
        if (onBrushSizeChanged != null) {
            onBrushSizeChanged(currentBrushSize);
        }

        CameraManager.instance.mapEditorProjector.orthographicSize = currentBrushSize;
    }

    private void DoIndLayerClear() {
        if (currentFloorTileLayer == null) {
            return;
        }

        currentFloorTileLayer.ClearAllOccupiers(GetTypeHash(), GetFloraHash());
    }

    public void ChangeFloraFloraFilter(bool isOn) {
        isFloraFloraFilterOn = isOn;
    }

    public void ChangeFloraRocksFilter(bool isOn) {
        isFloraRocksFilterOn = isOn;
    }

    public void ChangeNaturalResourcesFilter(bool isOn) {
        isNaturalResourcesFilterOn = isOn;
    }

    public void ChangeFishFilter(bool isOn) {
        isFishFilterOn = isOn;
    }

    private HashSet<EntityInfo.Type> GetTypeHash() {
        typeHash.Clear();

        // FLORA is included if either flora filter is on. The category set then narrows which
        // flora are removed.
        if (isFloraFloraFilterOn || isFloraRocksFilterOn) {
            typeHash.Add(EntityInfo.Type.FLORA);
        }

        if (isNaturalResourcesFilterOn) {
            typeHash.Add(EntityInfo.Type.NATURAL_RESOURCE);
        }

        if (isFishFilterOn) {
            typeHash.Add(EntityInfo.Type.WATER_CONTENT);
        }

        return typeHash;
    }

    private HashSet<Flora.Category> GetFloraHash() {
        floraCategoryHash.Clear();

        if (isFloraFloraFilterOn) {
            floraCategoryHash.Add(Flora.Category.Tree);
        }

        if (isFloraFloraFilterOn) {
            floraCategoryHash.Add(Flora.Category.Decoration);
        }

        if (isFloraRocksFilterOn) {
            floraCategoryHash.Add(Flora.Category.Rock);
        }

        // MountainMine flora follows the natural resources flag, not a flora flag. Example: with
        // only the rocks filter on, the types are {FLORA} and the categories are {Rock}.
        if (isNaturalResourcesFilterOn) {
            floraCategoryHash.Add(Flora.Category.MountainMine);
        }

        return floraCategoryHash;
    }

    private void DoPaintClearEntities() {
        if (currentFloorTileLayer == null) {
            return;
        }

        // Scans a square around the hovered tile. For a size of 2 that is offsets -2 to 2 on each
        // axis, 25 tiles, which CheapDistanceCheck then trims to the radius.
        for (int i = -Mathf.CeilToInt(currentBrushSize); i <= currentBrushSize; i++) {
            for (int j = -Mathf.CeilToInt(currentBrushSize); j <= currentBrushSize; j++) {
                FloorIntVector2 coord = new FloorIntVector2(currentFloorTileLayer.coord.x + i, currentFloorTileLayer.coord.y + j);
                if (FloorIntVector2.CheapDistanceCheck(coord, currentFloorTileLayer.coord, currentBrushSize)) {
                    FloorTile floorTile = Game.instance.floorData.GetFloorTile(coord);
                    if (floorTile != null) {
                        // Both the land layer and the top water layer of each tile are cleared,
                        // with the filter sets rebuilt for each call.
                        floorTile.GetLandLayer().ClearAllOccupiers(GetTypeHash(), GetFloraHash());
                        floorTile.GetTopWaterLayer().ClearAllOccupiers(GetTypeHash(), GetFloraHash());
                    }
                }
            }
        }
    }
}
