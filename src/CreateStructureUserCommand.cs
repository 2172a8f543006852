/// <summary>
/// Places a structure of a building (e.g. a field) on a layer.
/// </summary>
public class CreateStructureUserCommand : UserCommand
{
	public int parentBuildingUId;
	public StructureID structureTypeId;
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

	public override bool Process()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public override FloorTileLayer GetFocusLayer()
	{
		return layerRef.GetLayer();
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
