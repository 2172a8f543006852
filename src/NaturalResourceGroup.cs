using System.Collections.Generic;

/// <summary>
/// A group of touching natural resources of one kind, made after generation or load.
/// </summary>
public class NaturalResourceGroup : ISerialisable
{
	public int id;
	public NaturalResourceID typeId;
	public List<NaturalResource> naturalResources = new List<NaturalResource>();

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
