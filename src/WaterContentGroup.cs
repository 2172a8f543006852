using System.Collections.Generic;

/// <summary>
/// A group of touching water contents (e.g. one shoal of fish), made after generation or load.
/// </summary>
public class WaterContentGroup : ISerialisable
{
	public int id;
	public WaterContentID typeId;
	public List<WaterContent> waterContents = new List<WaterContent>();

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
