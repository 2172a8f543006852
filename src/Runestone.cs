/// <summary>
/// A small or large runestone (a flora) that scores victory points.
/// </summary>
public class Runestone : Flora
{
	/// <summary>
	/// Removes any other entity that overlaps the runestone's layers; run once a game has loaded.
	/// </summary>
	public void ClearOverlappingEntities()
	{
		throw new System.NotImplementedException("issue 5");
	}
}
