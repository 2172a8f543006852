/*
 * A test input mode in which a left click calls DrawStone, which returns early when no floor tile
 * layer is hovered; Update does nothing.
 */
using UnityEngine;

public class InputTestState : InputBaseState {
    public InputTestState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug) {
    }

    #region Inherited Methods

    public override void OnLeftMouseDown() {
        DrawStone();
    }

    public override void Update() {
    }

    #endregion


    void DrawStone() {
        FloorTileLayer layer = currentFloorTileLayer;
        if (layer == null) {
            return;
        }
    }

    /// <summary>
    /// Passes the hovered layer and the one below it to the parent tile's RemoveLayer, and does
    /// nothing when there is no layer below.
    /// </summary>
    void RemoveTileLayerBelow() {
        if(currentFloorTileLayer.layerBelow != null) {
            currentFloorTileLayer.parentTile.RemoveLayer(currentFloorTileLayer, currentFloorTileLayer.layerBelow);
        }
    }
}
