/// <summary>
/// A researchable tech; repeatAmount above 0 means it can be researched that many times.
/// </summary>
public class TechInfo
{
	public TechID typeId;
	public int repeatAmount;
	public bool isPreResearched;
}
