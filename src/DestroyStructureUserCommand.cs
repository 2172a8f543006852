/// <summary>
/// Removes a structure.
/// </summary>
public class DestroyStructureUserCommand : UserCommand
{
	public int structureUId;

	public DestroyStructureUserCommand()
	{
	}

	public DestroyStructureUserCommand(Structure structure)
	{
		structureUId = structure.uid;
	}

	/// <summary>
	/// Takes the structure down if it still exists and may be removed.
	/// </summary>
	public override bool Process()
	{
		Structure structure = Game.instance.GetEntityByUId<Structure>(structureUId);
		if (structure == null || !structure.CanRemove(out _))
		{
			return false;
		}
		structure.StartDestruction(structure.ownerData.owner);
		return Game.instance.DestroyStructure(structure);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(structureUId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out structureUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
