/// <summary>
/// Anything written to and read from a save buffer. Both methods take the offset to start at and
/// return the offset just past the last byte handled.
/// </summary>
public interface ISerialisable
{
	int Serialise(byte[] buffer, int offset);
	int Deserialise(byte[] buffer, int offset);
}
