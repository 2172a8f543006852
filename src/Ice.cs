/// <summary>
/// Ice covering a water layer.
/// </summary>
public class Ice : Entity
{
	public IceID typeId
	{
		get { return (IceID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(FloorTileLayer layer)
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
