using System.Collections.Generic;

public class Animals
{
	/// <summary>
	/// Builds a fresh list of every animal type on each call.
	/// </summary>
	public static List<EntityInfo> Get()
	{
		return new List<EntityInfo>()
		{
			new EntityInfo() { type = EntityInfo.Type.ANIMAL, byteTypeId = (byte)AnimalID.Sheep, name = "Sheep" },
		};
	}
}
