using System.Collections.Generic;

/// <summary>
/// The researchable techs, built in code as Tracks.Get() builds the track pieces.
/// </summary>
public class Techs
{
	/// <summary>
	/// Builds a fresh list of every tech on each call.
	/// </summary>
	public static List<TechInfo> Get()
	{
		return new List<TechInfo>()
		{
			new TechInfo() { typeId = TechID.Forestry, isPreResearched = true },
			new TechInfo() { typeId = TechID.Masonry },
			new TechInfo() { typeId = TechID.Shipbuilding, repeatAmount = 3 },
		};
	}
}
