/// <summary>
/// The terrain of a scenario as the map editor stores it, from which a game builds its floor.
/// </summary>
public class ScenarioTerrainData : ISerialisable
{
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
