/// <summary>
/// The market's prices and trader reputations in a game.
/// </summary>
public class MarketData : ISerialisable
{
	public void OnCreation()
	{
		throw new System.NotImplementedException("issue 3");
	}

	public void ProcessOverrides(MarketOverrideInfo marketOverrideInfo)
	{
		throw new System.NotImplementedException("issue 3");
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
