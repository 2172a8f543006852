using System.Collections.Generic;

public class Projectiles
{
	/// <summary>
	/// Builds a fresh list of every projectile type on each call.
	/// </summary>
	public static List<EntityInfo> Get()
	{
		return new List<EntityInfo>()
		{
			new EntityInfo() { type = EntityInfo.Type.PROJECTILE, byteTypeId = (byte)ProjectileID.Cannonball, name = "Cannonball" },
		};
	}
}
