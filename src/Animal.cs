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

	public void OnCustomCreation(Building ownerBuilding, Structure parentStructure, FloorTileLayer layer)
	{
		throw new System.NotImplementedException("issue 5");
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
