using System.Collections.Generic;

/// <summary>
/// The core game's item infos, built in code as Tracks.Get() builds the track pieces.
/// </summary>
public class Items
{
	/// <summary>
	/// Category 0 is building materials.
	/// </summary>
	public static List<ItemInfo> Get()
	{
		return new List<ItemInfo>()
		{
			new ItemInfo() { typeId = ItemID.Wood, type = EntityInfo.Type.ITEM, name = "Wood", category = 0 },
			new ItemInfo() { typeId = ItemID.Stone, type = EntityInfo.Type.ITEM, name = "Stone", category = 0 },
		};
	}
}
