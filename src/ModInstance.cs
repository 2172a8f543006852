/// <summary>
/// A mod a game was played with, saved with the game so its codex can be rebuilt.
/// </summary>
public class ModInstance : ISerialisable
{
	public string id;

	public int Serialise(byte[] buffer, int offset)
	{
		return DataEncoder.Encode(id, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		return DataEncoder.Decode(out id, buffer, offset);
	}
}
