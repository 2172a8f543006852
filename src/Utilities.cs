using System.Collections.Generic;

public class Utilities
{
	/// <summary>
	/// Builds a fresh list of every utility type on each call.
	/// </summary>
	public static List<EntityInfo> Get()
	{
		return new List<EntityInfo>()
		{
			new EntityInfo() { type = EntityInfo.Type.UTILITY, byteTypeId = (byte)UtilityID.Scenario_Player_Start_Marker, name = "Scenario Player Start Marker" },
		};
	}
}
