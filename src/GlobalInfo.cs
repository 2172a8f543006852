/// <summary>
/// Game-wide tuning values of the codex.
/// </summary>
public class GlobalInfo : ISerialisable
{
	public int minFixedRoadLength = 2;
	public int maxFixedRoadLength = 8;
	/// <summary>
	/// Ticks between sync checks; must not be 0.
	/// </summary>
	public int syncCheckInterval = 300;
	/// <summary>
	/// Seconds before an unmet unit demand is checked again.
	/// </summary>
	public float unitDemandRecheckFrequency = 2.5f;
	/// <summary>
	/// Height a track needs below an unsupported bridge.
	/// </summary>
	public int trackHeightLeewayNeeded = 4;
	/// <summary>
	/// Tiles within this distance of a headquarters start in its player's territory.
	/// </summary>
	public int initialTerritoryRadius = 6;
	/// <summary>
	/// What a headquarters holds when it is built.
	/// </summary>
	public System.Collections.Generic.List<ItemAmount> headquartersStartItems = new System.Collections.Generic.List<ItemAmount>() { new ItemAmount() { itemTypeId = ItemID.Wood, amount = 20 }, new ItemAmount() { itemTypeId = ItemID.Stone, amount = 10 } };

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(minFixedRoadLength, buffer, offset);
		offset = DataEncoder.Encode(maxFixedRoadLength, buffer, offset);
		offset = DataEncoder.Encode(syncCheckInterval, buffer, offset);
		offset = DataEncoder.Encode(unitDemandRecheckFrequency, buffer, offset);
		offset = DataEncoder.Encode(trackHeightLeewayNeeded, buffer, offset);
		offset = DataEncoder.Encode(initialTerritoryRadius, buffer, offset);
		offset = DataEncoder.EncodeList(headquartersStartItems, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out minFixedRoadLength, buffer, offset);
		offset = DataEncoder.Decode(out maxFixedRoadLength, buffer, offset);
		offset = DataEncoder.Decode(out syncCheckInterval, buffer, offset);
		offset = DataEncoder.Decode(out unitDemandRecheckFrequency, buffer, offset);
		offset = DataEncoder.Decode(out trackHeightLeewayNeeded, buffer, offset);
		offset = DataEncoder.Decode(out initialTerritoryRadius, buffer, offset);
		offset = DataEncoder.DecodeList(out headquartersStartItems, buffer, offset);
		return offset;
	}
}
