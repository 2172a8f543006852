using System.Collections.Generic;

/// <summary>
/// The terrain of a scenario as the map editor stores it, from which a game builds its floor:
/// the floor and the editor's floras, natural resources, water contents and utilities (start markers).
/// </summary>
public class ScenarioTerrainData : ISerialisable
{
	public FloorData floorData;
	public List<Flora> floras = new List<Flora>();
	public List<NaturalResource> naturalResources = new List<NaturalResource>();
	public List<WaterContent> waterContents = new List<WaterContent>();
	public List<Utility> utilities = new List<Utility>();

	public IEnumerable<Entity> GetEntities()
	{
		foreach (Flora flora in floras) yield return flora;
		foreach (NaturalResource naturalResource in naturalResources) yield return naturalResource;
		foreach (WaterContent waterContent in waterContents) yield return waterContent;
		foreach (Utility utility in utilities) yield return utility;
	}

	public void OnPostDeserialise()
	{
		// CreateTerrainFromScenarioData handed the floor and entities to the game, which links them.
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = floorData.Serialise(buffer, offset);
		offset = DataEncoder.EncodeExtList(floras, buffer, offset);
		offset = DataEncoder.EncodeExtList(naturalResources, buffer, offset);
		offset = DataEncoder.EncodeExtList(waterContents, buffer, offset);
		return DataEncoder.EncodeExtList(utilities, buffer, offset);
	}

	/// <summary>
	/// The floor read becomes the game's floor, where the entities read after it find their layers.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		Game.instance.floorData = floorData = new FloorData();
		offset = floorData.Deserialise(buffer, offset);
		offset = DataEncoder.DecodeExtList(out floras, buffer, offset);
		offset = DataEncoder.DecodeExtList(out naturalResources, buffer, offset);
		offset = DataEncoder.DecodeExtList(out waterContents, buffer, offset);
		return DataEncoder.DecodeExtList(out utilities, buffer, offset);
	}
}
