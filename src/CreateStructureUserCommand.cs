/// <summary>
/// Places a structure of a building (e.g. a field) on a layer.
/// </summary>
public class CreateStructureUserCommand : UserCommand
{
	/// <summary>
	/// The building is kept as its uid and looked up again in Process, so a command for a building
	/// that is gone by then fails instead of acting on it. Serialise and Deserialise write and read
	/// these four fields in this order.
	/// </summary>
	public int parentBuildingUId;
	public StructureID structureTypeId;
	/// <summary>
	/// How many times FloorIntVector2.Rotate turns DEFAULT_ROTATION in Process.
	/// </summary>
	public int rotation;
	public FloorTileLayerRef layerRef;

	public CreateStructureUserCommand()
	{
	}

	public CreateStructureUserCommand(Building parentBuilding, StructureID structureTypeId, int rotation, FloorTileLayer layer)
	{
		parentBuildingUId = parentBuilding.uid;
		this.structureTypeId = structureTypeId;
		this.rotation = rotation;
		layerRef = layer.GetRef();
	}

	/// <summary>
	/// Places the structure if its building can still take one and the spot is still valid.
	/// </summary>
	public override bool Process()
	{
		Game game = Game.instance;
		Building parentBuilding = game.GetEntityByUId<Building>(parentBuildingUId);
		FloorTileLayer layer = layerRef.GetLayer();
		// Fails, changing nothing, when the building or layer no longer resolves, the building
		// cannot place structures, or it is already at its structure limit.
		if (parentBuilding == null || layer == null || !parentBuilding.structuresData.CanPlaceStructure() || parentBuilding.structuresData.IsAtStructureLimit())
		{
			return false;
		}
		FloorIntVector2 structureRotation = FloorIntVector2.Rotate(FloorIntVector2.DEFAULT_ROTATION, rotation);
		// The flag passed in is true only while the building has no structures yet; the check
		// writes into the shared ReusableData.tempValidityResult.
		if (!game.IsValidStructurePosition(parentBuilding.ownerData.owner, structureTypeId, parentBuilding, layer, structureRotation, parentBuilding.structuresData.structures.Count == 0, ref ReusableData.tempValidityResult))
		{
			return false;
		}
		game.CreateStructure(structureTypeId, layer, structureRotation, parentBuilding.ownerData.owner, parentBuilding);
		return true;
	}

	public override FloorTileLayer GetFocusLayer()
	{
		return layerRef.GetLayer();
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(parentBuildingUId, buffer, offset);
		offset = DataEncoder.Encode(structureTypeId, buffer, offset);
		offset = DataEncoder.Encode(rotation, buffer, offset);
		offset = DataEncoder.EncodeObj(layerRef, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// Must read the fields in the order Serialise wrote them, with the base data last.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out parentBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out structureTypeId, buffer, offset);
		offset = DataEncoder.Decode(out rotation, buffer, offset);
		offset = DataEncoder.DecodeObj(out layerRef, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
