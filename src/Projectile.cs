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

	public Building ownerBuilding;
	public bool isFirst;
	public int damage;

	public void OnCreation(Building ownerBuilding, bool isFirst, int damage)
	{
		this.ownerBuilding = ownerBuilding;
		this.isFirst = isFirst;
		this.damage = damage;
		AddDataComponent(new EntityOwnerData() { owner = ownerBuilding.ownerData.owner });
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
