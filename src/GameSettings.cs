/// <summary>
/// The options a game is saved with, written first in the save.
/// </summary>
public class GameSettings : ISerialisable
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
