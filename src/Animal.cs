/// <summary>
/// An animal kept by a building on one of its structures.
/// </summary>
public class Animal : Entity
{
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
		AddDataComponent(new EntityOwnerData() { owner = ownerBuilding.ownerData.owner });
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
