/// <summary>
/// A generated map's changes to the players' starting setup.
/// </summary>
public class PlayerOverrideInfo : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
