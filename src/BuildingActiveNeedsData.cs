using System.Collections.Generic;

/// <summary>
/// The needs a building is actively sourcing, by item type and by item category.
/// </summary>
public class BuildingActiveNeedsData : EntityDataComponent
{
	public Dictionary<ItemID, BuildingActiveNeed> activeNeedItemDict = new Dictionary<ItemID, BuildingActiveNeed>();
	public Dictionary<int, BuildingActiveNeed> activeNeedCategoryDict = new Dictionary<int, BuildingActiveNeed>();

	public BuildingActiveNeedsData() : base(TypeID.Building_Active_Needs)
	{
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(new List<ItemID>(activeNeedItemDict.Keys).ConvertAll(_id => (int)_id), buffer, offset);
		return DataEncoder.Encode(new List<int>(activeNeedCategoryDict.Keys), buffer, offset);
	}

	/// <summary>
	/// The needs come back empty; their timestamps are linked by Game.OnPostDeserialise.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out List<int> itemTypeIds, buffer, offset);
		itemTypeIds.ForEach(_id => activeNeedItemDict[(ItemID)_id] = new BuildingActiveNeed());
		offset = DataEncoder.Decode(out List<int> categories, buffer, offset);
		categories.ForEach(_category => activeNeedCategoryDict[_category] = new BuildingActiveNeed());
		return offset;
	}
}
