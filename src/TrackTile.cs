/// <summary>
/// Track data kept per tile alongside the tracks themselves.
/// </summary>
public class TrackTile : ISerialisable
{
	public int id;

	public void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
