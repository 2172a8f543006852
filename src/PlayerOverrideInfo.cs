/// <summary>
/// A generated map's changes to the players' starting setup.
/// </summary>
public class PlayerOverrideInfo : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		return offset;
	}
}
