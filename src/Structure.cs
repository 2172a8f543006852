using System.Collections.Generic;

/// <summary>
/// Something a building places around itself (a field, a pier, a platform), owned by the
/// building's owner and tied to parentBuilding.
/// </summary>
public class Structure : Entity
{
	public enum State
	{
		UNDER_CONSTRUCTION,
		ACTIVE,
		UNDER_DESTRUCTION_1,
		DESTRUCTION_COMPLETE,
	}

	public enum Category
	{
		Default,
		/// <summary>
		/// Fields a building farms; unlike other structures their tiles may be sculpted.
		/// </summary>
		Custom_Field,
	}

	public StructureID typeId
	{
		get { return (StructureID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public Building parentBuilding;
	public State state;

	/// <summary>
	/// Places the structure on layer (its main tile) facing rotation, for parentBuilding.
	/// </summary>
	public virtual void OnCreation(Player owner, Building parentBuilding, FloorTileLayer layer, FloorIntVector2 rotation)
	{
		this.parentBuilding = parentBuilding;
		state = State.ACTIVE;
		AddDataComponent(new EntityOwnerData() { owner = owner });
		AddDataComponent(new EntityOccupierData());
		// Offsets with a terrain requirement stand on the layer at the water line, as
		// Game.IsValidStructurePosition checks them.
		List<FloorTileLayer> layers = new List<FloorTileLayer>();
		foreach(BuildingBaseOffset offset in GetInfo<StructureInfo>().baseOffsets)
		{
			FloorIntVector2 coord = layer.coord + FloorIntVector2.Rotate(offset.coord, rotation.ToRotationInt());
			FloorTileLayer offsetLayer = offset.requirements.Exists(_req => _req.type == Requirement.Type.Terrain_Type) ? Game.instance.floorData.GetFloorTileLayerBelow(coord, FloorData.seaLevel + 1) : Game.instance.floorData.GetLandLayer(coord);
			if(offsetLayer != null)
			{
				layers.Add(offsetLayer);
			}
		}
		occupierData.OccupyLayers(layer, layers, rotation, FloorTileLayer.OccupierType.HARD);
		if(parentBuilding != null && parentBuilding.structuresData != null)
		{
			parentBuilding.structuresData.structures.Add(this);
		}
	}

	/// <summary>
	/// Starts taking the structure down; destroyer is the player who caused it, if any.
	/// </summary>
	public virtual void StartDestruction(Player destroyer = null)
	{
		OnLose();
		OnDestructionStart();
	}

	/// <summary>
	/// Whether losing the structure (e.g. its parent building) destroys it at once.
	/// </summary>
	public virtual bool ShouldDestroyOnLose()
	{
		return true;
	}

	/// <summary>
	/// Detaches the structure from its parent building and owner.
	/// </summary>
	public void OnLose()
	{
		if(parentBuilding != null && parentBuilding.structuresData != null)
		{
			parentBuilding.structuresData.structures.Remove(this);
		}
		parentBuilding = null;
		if(ownerData.owner != Player.noone)
		{
			ownerData.owner = Player.noone;
			Game.instance.AddUnownedStructure(this);
		}
	}

	/// <summary>
	/// A lost structure (no parent building) does no more work: its pending actions are dropped.
	/// </summary>
	public override bool ProcessAction(int action)
	{
		return parentBuilding == null;
	}

	public void OnDestructionStart()
	{
		state = State.UNDER_DESTRUCTION_1;
		AddEvent(EntityEvent.Type.StateChange);
	}

	/// <summary>
	/// Whether the player may remove the structure; if not, resultType says why.
	/// </summary>
	public virtual bool CanRemove(out ValidityResultType resultType)
	{
		resultType = ValidityResultType.None;
		return state == State.ACTIVE;
	}

	protected override void OnDestroy()
	{
		state = State.DESTRUCTION_COMPLETE;
		if(parentBuilding != null && parentBuilding.structuresData != null)
		{
			parentBuilding.structuresData.structures.Remove(this);
		}
		Game.instance.unownedStructures.Remove(this);
		base.OnDestroy();
	}

	/// <summary>
	/// Text shown for the structure's current state.
	/// </summary>
	public virtual string GetStatus()
	{
		return "";
	}

	/// <summary>
	/// Updates how this structure and its same-type neighbours join up; false skips the neighbours'
	/// render refresh.
	/// </summary>
	public void RefreshNeighbours(bool isRefreshRender = true)
	{
		AddEvent(EntityEvent.Type.AppearanceUpdated);
		if(!isRefreshRender)
		{
			return;
		}
		foreach(FloorTileLayer neighbour in occupierData.mainBaseLayer.GetNeighbours())
		{
			if(neighbour.occupier is Structure structure && structure.typeId == typeId)
			{
				structure.AddEvent(EntityEvent.Type.AppearanceUpdated);
			}
		}
	}

	int ppParentBuildingUId;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(parentBuilding, buffer, offset);
		offset = DataEncoder.Encode(state, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppParentBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out state, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		parentBuilding = Game.instance.GetEntityByUId<Building>(ppParentBuildingUId);
	}
}
