/// <summary>
/// A shot fired by a military building.
/// </summary>
public class Projectile : Entity
{
	public ProjectileID typeId
	{
		get { return (ProjectileID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public void OnCreation(Building ownerBuilding, bool isFirst, int damage)
	{
		throw new System.NotImplementedException("issue 5");
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
