using System.Collections.Generic;

/// <summary>
/// The structures (fields, piers, platforms) a building has placed around itself.
/// </summary>
public class BuildingStructuresData : EntityDataComponent
{
	public List<Structure> structures = new List<Structure>();
	public int maxStructuresPlaced;

	public BuildingStructuresData() : base(TypeID.Building_Structures)
	{
	}

	/// <summary>
	/// Whether the building can take structures now (whatever the count).
	/// </summary>
	public bool CanPlaceStructure()
	{
		return !((Building)entity).IsUnderConstruction();
	}

	public bool IsAtStructureLimit()
	{
		return structures.Count >= maxStructuresPlaced;
	}

	int[] ppStructureUIds;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntities(structures, buffer, offset);
		return DataEncoder.Encode(maxStructuresPlaced, buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeEntities(out ppStructureUIds, buffer, offset);
		return DataEncoder.Decode(out maxStructuresPlaced, buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		structures = Game.instance.GetEntitiesByUIds<Structure>(ppStructureUIds);
	}
}
