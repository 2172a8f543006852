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

	public override bool Process()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
