/*
 * Lets the player pick one entity from a set handed in through SetEntities, which marks each
 * entity selectable, either selected or unselected. Each Update finds the entity under the
 * pointer, first by its render and then by floor-layer occupiers, and drops any result outside the
 * set. It sends hover on and off events when that entity changes. A left press on the hovered
 * entity plays a sound and raises onEntitySelected. Exit disables selectability and hover on every
 * entity in the set.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class InputSelectEntityState : InputBaseState
{
    public static event System.Action<Entity, bool> onEntityHoverChanged; // entity, isHover
    public static event System.Action<Entity> onEntitySelected;
    public static event System.Action<Entity, bool> onEntitySelectedChanged;// entity, isSelected

    EntityRender currentEntityRender;
    Entity currentEntity;

    /// <summary>
    /// entitiesHash is the current selectable set; existingEntityHash is a scratch set reused for
    /// the selected entities.
    /// </summary>
    HashSet<Entity> entitiesHash = new HashSet<Entity>();
    HashSet<Entity> existingEntityHash = new HashSet<Entity>();

    public InputSelectEntityState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Exit()
    {
        foreach (var entity in entitiesHash)
        {
            entity.AddEvent(EntityEvent.Type.Selectable, (int) Entity.SelectableState.DISABLED);
            entity.AddEvent(EntityEvent.Type.SelectableHover, (int) Entity.HoverState.OFF);
        }
        entitiesHash.Clear();
        currentEntity = null;
            
        base.Exit();
    }

    public override void UnInitGame()
    {
        base.UnInitGame();
        entitiesHash.Clear();
        currentEntity = null;
    }

    public override void OnLeftMouseDown()
    {
        if (currentEntity != null)
        {
            MasterAudio.PlaySoundAndForget(AudioManager.instance.selectEntitySFX);
            if (onEntitySelected != null)
            {
                onEntitySelected(currentEntity);
            }
        }
    }

    public override InputManager.TerrainHitMode GetTerrainHitMode()
    {
        return InputManager.TerrainHitMode.BOTH;
    }

    public void SetEntities(List<Entity> selectableEntities)
    {
        // The single-argument form passes an empty set, so every entity is marked UNSELECTED.
        existingEntityHash.Clear();
        SetEntities(selectableEntities,existingEntityHash);
    }
    public void SetEntities(List<Entity> selectableEntities,HashSet<Building> selectedBuildingHash)
    {
        existingEntityHash.Clear();
        if (selectedBuildingHash != null)
        {
            foreach (var building in selectedBuildingHash)
            {
                // Adding a Building to a HashSet<Entity> relies on Building deriving from Entity.
                existingEntityHash.Add(building);
            }
        }
        SetEntities(selectableEntities,existingEntityHash);
    }
    public void SetEntities(List<Entity> selectableEntities,HashSet<Entity> selectedEntityHash)
    {
        // Entities from the previous set are disabled first; any entity in both sets is disabled
        // and then marked again within the same call.
        foreach (var existingEntity in entitiesHash)
        {
            existingEntity.AddEvent(EntityEvent.Type.Selectable, (int) Entity.SelectableState.DISABLED);
        }
        
        entitiesHash.Clear();
        foreach (var entity in selectableEntities)
        {
            entity.AddEvent(EntityEvent.Type.Selectable, selectedEntityHash.Contains(entity) ? (int) Entity.SelectableState.SELECTED : (int) Entity.SelectableState.UNSELECTED);
            entitiesHash.Add(entity);
        }
       
    }

    /// <summary>
    /// Priority: the entity render under the pointer, then the layer's occupier, then an
    /// environment occupier that belongs to the selectable set.
    /// </summary>
    private Entity GetCurrentEntity()
    {
        if (currentEntityRender != null)
        {
            return currentEntityRender.entity;
        }
        else if (currentFloorTileLayer != null)
        {
            if (currentFloorTileLayer.occupier != null)
            {
                return currentFloorTileLayer.occupier;
            }
            else if (entitiesHash != null && currentFloorTileLayer.HasEnvironmentOccupier(entitiesHash, out var occupier))
            {
                return occupier;
            }
        }

        return null;
    }

    public override void Update()
    {
        Entity lastEntity = currentEntity;

        GetEntityRenderAtInputPosition(out currentEntityRender);
        currentEntity = GetCurrentEntity();
        // A null result is not in the set, so currentEntity stays null; an entity outside the set
        // is treated as nothing hovered.
        if (!entitiesHash.Contains(currentEntity))
        {
            currentEntity = null;
        }

        // The new hover is switched on before the old one is switched off.
        if (currentEntity != lastEntity)
        {
            if(currentEntity !=null )
            {
                currentEntity.AddEvent(EntityEvent.Type.SelectableHover, (int)Entity.HoverState.HOVER);
                if (onEntityHoverChanged != null)
                {
                    onEntityHoverChanged(currentEntity, true);
                }
            }
            if (lastEntity != null)
            {
                lastEntity.AddEvent(EntityEvent.Type.SelectableHover, (int) Entity.HoverState.OFF);
                if (onEntityHoverChanged != null)
                {
                    onEntityHoverChanged(lastEntity, false);
                }
            }
        }
    }
}
