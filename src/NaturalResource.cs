/// <summary>
/// A deposit that fills one land layer and makes it impassable.
/// </summary>
public class NaturalResource : Entity
{
	public NaturalResourceID typeId
	{
		get { return (NaturalResourceID)byteTypeId; }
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
