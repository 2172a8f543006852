using System.Collections.Generic;

/// <summary>
/// A kind of building: its footprint, entrances, requirements and the infos of its data
/// components, some of which differ by age.
/// </summary>
public class BuildingInfo : EntityInfo
{
	public BuildingID typeId;
	public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();
	/// <summary>
	/// Entrances relative to the base origin; empty means the single tile in front. An entry with
	/// the INVALID coord marks that the base sits on the main tile itself.
	/// </summary>
	public List<FloorIntVector2Direction> customEntranceDirections = new List<FloorIntVector2Direction>();
	public List<Requirement> requirements = new List<Requirement>();
	/// <summary>
	/// Worker units the building asks for once built.
	/// </summary>
	public int workerCount;

	/// <summary>
	/// Component infos shared by every age.
	/// </summary>
	public List<EntityDataComponentInfo> compInfos = new List<EntityDataComponentInfo>();
	/// <summary>
	/// Component infos of one age; they take precedence over compInfos for that age.
	/// </summary>
	public Dictionary<Age, List<EntityDataComponentInfo>> ageCompInfoDict = new Dictionary<Age, List<EntityDataComponentInfo>>();

	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (BuildingID)value;
	}

	/// <summary>
	/// The age-independent component info of that type, or null when the building has none.
	/// </summary>
	public T GetCompInfo<T>(EntityDataComponent.TypeID compTypeId) where T : EntityDataComponentInfo
	{
		return FindCompInfo<T>(compInfos, compTypeId);
	}

	/// <summary>
	/// The component info for the age, falling back to the age-independent ones; null when the
	/// building has none. With no compTypeId given, the first info of class T is taken.
	/// </summary>
	public T GetAgeCompInfo<T>(Age age, EntityDataComponent.TypeID compTypeId = EntityDataComponent.TypeID._NONE) where T : EntityDataComponentInfo
	{
		T result = null;
		if(ageCompInfoDict.TryGetValue(age, out List<EntityDataComponentInfo> ageCompInfos))
		{
			result = FindCompInfo<T>(ageCompInfos, compTypeId);
		}
		return result ?? FindCompInfo<T>(compInfos, compTypeId);
	}

	static T FindCompInfo<T>(List<EntityDataComponentInfo> list, EntityDataComponent.TypeID compTypeId) where T : EntityDataComponentInfo
	{
		for(int i = 0, iLen = list.Count; i < iLen; i++)
		{
			if(list[i] is T match && (compTypeId == EntityDataComponent.TypeID._NONE || match.typeId == compTypeId))
			{
				return match;
			}
		}
		return null;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
		offset = DataEncoder.EncodeList(customEntranceDirections, buffer, offset);
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		offset = DataEncoder.Encode(workerCount, buffer, offset);
		offset = DataEncoder.EncodeExtList(compInfos, buffer, offset);
		offset = DataEncoder.Encode(ageCompInfoDict.Count, buffer, offset);
		foreach (KeyValuePair<Age, List<EntityDataComponentInfo>> kvp in ageCompInfoDict)
		{
			offset = DataEncoder.Encode(kvp.Key, buffer, offset);
			offset = DataEncoder.EncodeExtList(kvp.Value, buffer, offset);
		}
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
		offset = DataEncoder.DecodeList(out customEntranceDirections, buffer, offset);
		offset = DataEncoder.DecodeList(out requirements, buffer, offset);
		offset = DataEncoder.Decode(out workerCount, buffer, offset);
		offset = DataEncoder.DecodeExtList(out compInfos, buffer, offset);
		offset = DataEncoder.Decode(out int ageCount, buffer, offset);
		ageCompInfoDict = new Dictionary<Age, List<EntityDataComponentInfo>>();
		for (int i = 0; i < ageCount; i++)
		{
			offset = DataEncoder.Decode(out Age age, buffer, offset);
			offset = DataEncoder.DecodeExtList(out List<EntityDataComponentInfo> ageCompInfos, buffer, offset);
			ageCompInfoDict[age] = ageCompInfos;
		}
		return base.Deserialise(buffer, offset);
	}
}
