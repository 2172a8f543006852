using System.Collections.Generic;

public class Boats
{
	/// <summary>
	/// Builds a fresh list of every boat type on each call.
	/// </summary>
	public static List<EntityInfo> Get()
	{
		return new List<EntityInfo>()
		{
			new EntityInfo() { type = EntityInfo.Type.BOAT, byteTypeId = (byte)BoatID.Lugger, name = "Lugger", entityClass = "TransportBoat" },
		};
	}
}
