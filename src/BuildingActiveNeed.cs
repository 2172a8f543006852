/// <summary>
/// One item (or item category) a building is asking for, with the tick it is next checked at.
/// </summary>
public class BuildingActiveNeed
{
	public BuildingActiveNeedTimestamp timestamp;
}
