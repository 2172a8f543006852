using System.Collections.Generic;

/// <summary>
/// Every info the game reads: the entity infos by kind and type id, the techs, and the global and
/// terrain tuning. Game.GenerateLatestCodex fills it; the ToInfo() extensions of the id enums read
/// Game.instance.codex.
/// </summary>
public class Codex : ISerialisable
{
	public GlobalInfo globalInfo = new GlobalInfo();
	public TerrainInfo terrainInfo = new TerrainInfo();

	public Dictionary<EntityInfo.Type, Dictionary<byte, EntityInfo>> infoDict = new Dictionary<EntityInfo.Type, Dictionary<byte, EntityInfo>>();
	public List<TechInfo> techInfos = new List<TechInfo>();

	/// <summary>
	/// Files the info under its kind and type id, replacing an earlier info for the same type (so a
	/// later mod overrides the core).
	/// </summary>
	public void AddInfo(EntityInfo info)
	{
		if(!infoDict.TryGetValue(info.type, out Dictionary<byte, EntityInfo> typeDict))
		{
			typeDict = infoDict[info.type] = new Dictionary<byte, EntityInfo>();
		}
		typeDict[info.byteTypeId] = info;
	}

	public bool TryGetInfo(EntityInfo.Type type, byte typeId, out EntityInfo info)
	{
		info = null;
		return infoDict.TryGetValue(type, out Dictionary<byte, EntityInfo> typeDict) && typeDict.TryGetValue(typeId, out info);
	}

	/// <summary>
	/// The info of that type; throws KeyNotFoundException when the codex has none.
	/// </summary>
	public T GetInfo<T>(EntityInfo.Type type, byte typeId) where T : EntityInfo
	{
		if(!TryGetInfo(type, typeId, out EntityInfo info))
		{
			throw new KeyNotFoundException("The codex has no " + type + " info for type id " + typeId);
		}
		return (T)info;
	}

	/// <summary>
	/// Adds the techs every player starts with to result.
	/// </summary>
	public void GetPreResearchedTechs(ref List<TechInfo> result)
	{
		foreach(TechInfo techInfo in techInfos)
		{
			if(techInfo.isPreResearched)
			{
				result.Add(techInfo);
			}
		}
	}

	/// <summary>
	/// Adds every tech of the codex to result.
	/// </summary>
	public void GetAvailableTechs(ref List<TechInfo> result)
	{
		result.AddRange(techInfos);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(globalInfo, buffer, offset);
		offset = DataEncoder.EncodeObj(terrainInfo, buffer, offset);
		List<EntityInfo> infos = new List<EntityInfo>();
		foreach (Dictionary<byte, EntityInfo> typeDict in infoDict.Values)
			infos.AddRange(typeDict.Values);
		offset = DataEncoder.EncodeExtList(infos, buffer, offset);
		return DataEncoder.EncodeList(techInfos, buffer, offset);
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out globalInfo, buffer, offset);
		offset = DataEncoder.DecodeObj(out terrainInfo, buffer, offset);
		offset = DataEncoder.DecodeExtList(out List<EntityInfo> infos, buffer, offset);
		infos.ForEach(AddInfo);
		return DataEncoder.DecodeList(out techInfos, buffer, offset);
	}
}
