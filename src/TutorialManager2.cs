/// <summary>
/// The tutorial's progress in a game; saved with it.
/// </summary>
public class TutorialManager2 : ISerialisable
{
	public void OnPostDeserialise(string scenarioId)
	{
		// The tutorial keeps no links to other objects.
	}

	public int Serialise(byte[] buffer, int offset)
	{
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		return offset;
	}
}
