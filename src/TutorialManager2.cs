/// <summary>
/// The tutorial's progress in a game; saved with it.
/// </summary>
public class TutorialManager2 : ISerialisable
{
	public void OnPostDeserialise(string scenarioId)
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
