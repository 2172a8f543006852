/// <summary>
/// An animal kept by a building on one of its structures.
/// </summary>
public class Animal : Entity
{
	/// <summary>
	/// Uids of the owner building and parent structure, read by Deserialise and only turned into
	/// entities in OnPostDeserialise through Game.instance.GetEntityByUId.
	/// </summary>
	int ppOwnerBuildingUId, ppParentStructureUId;

	public AnimalID typeId
	{
		get { return (AnimalID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public Building ownerBuilding;
	public Structure parentStructure;
	public FloorTileLayer layer;

	public void OnCustomCreation(Building ownerBuilding, Structure parentStructure, FloorTileLayer layer)
	{
		this.ownerBuilding = ownerBuilding;
		this.parentStructure = parentStructure;
		this.layer = layer;
		// The animal belongs to whoever owns ownerBuilding at creation, so ownerBuilding must
		// already have its owner data.
		AddDataComponent(new EntityOwnerData() { owner = ownerBuilding.ownerData.owner });
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		// Resolves the uids kept by Deserialise into the linked entities.
		ownerBuilding = Game.instance.GetEntityByUId<Building>(ppOwnerBuildingUId);
		parentStructure = Game.instance.GetEntityByUId<Structure>(ppParentStructureUId);
	}
#endregion

	public override int Serialise(byte[] buffer, int offset)
	{
		// Writes owner building, parent structure and layer reference ahead of the base fields;
		// Deserialise reads them back in exactly this order.
		offset = DataEncoder.EncodeEntity(ownerBuilding, buffer, offset);
		offset = DataEncoder.EncodeEntity(parentStructure, buffer, offset);
		offset = DataEncoder.EncodeObj(layer.GetRef(), buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppOwnerBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out ppParentStructureUId, buffer, offset);
		offset = DataEncoder.DecodeObj(out FloorTileLayerRef layerRef, buffer, offset);
		layer = layerRef.GetLayer();
		return base.Deserialise(buffer, offset);
	}
}
