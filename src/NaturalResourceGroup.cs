/*
 * Saves a group of natural resources as its id, kind and member uids, and relinks the members once
 * loading is done.
 */
using System.Collections.Generic;

/// <summary>
/// A group of touching natural resources of one kind, made after generation or load.
/// </summary>
public class NaturalResourceGroup : ISerialisable
{
	public int id;
	int[] ppMemberUIds;
	public NaturalResourceID typeId;
	public List<NaturalResource> naturalResources = new List<NaturalResource>();

	/// <summary>
	/// Needs Deserialise to have filled ppMemberUIds and the entities to exist. It turns those uids
	/// back into the NaturalResource list.
	/// </summary>
	public void OnPostDeserialise()
	{
		naturalResources = Game.instance.GetEntitiesByUIds<NaturalResource>(ppMemberUIds);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(id, buffer, offset);
		offset = DataEncoder.Encode(typeId, buffer, offset);
		return DataEncoder.EncodeEntities(naturalResources, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out id, buffer, offset);
		offset = DataEncoder.Decode(out typeId, buffer, offset);
		return DataEncoder.DecodeEntities(out ppMemberUIds, buffer, offset);
	}
}
