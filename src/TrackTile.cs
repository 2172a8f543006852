/// <summary>
/// Track data kept per tile alongside the tracks themselves.
/// </summary>
public class TrackTile : ISerialisable
{
	public int id;

	public void OnPostDeserialise()
	{
		// A track tile holds no links to entities.
	}

	public int Serialise(byte[] buffer, int offset)
	{
		return DataEncoder.Encode(id, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		return DataEncoder.Decode(out id, buffer, offset);
	}
}
