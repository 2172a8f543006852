/// <summary>
/// A shot fired by a military building.
/// </summary>
public class Projectile : Entity
{
	/// <summary>
	/// Owner building's UId as Deserialise reads it; OnPostDeserialise looks it up to set
	/// ownerBuilding.
	/// </summary>
	int ppOwnerBuildingUId;

	/// <summary>
	/// Stored in the inherited byteTypeId as a byte.
	/// </summary>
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
		// The owner is copied from the firing building, so ownerBuilding must not be null.
		AddDataComponent(new EntityOwnerData() { owner = ownerBuilding.ownerData.owner });
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		ownerBuilding = Game.instance.GetEntityByUId<Building>(ppOwnerBuildingUId);
	}
#endregion

	/// <summary>
	/// The projectile's own fields precede the base data, and Deserialise reads them in this order,
	/// getting the building back as a UId.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(ownerBuilding, buffer, offset);
		offset = DataEncoder.Encode(isFirst, buffer, offset);
		offset = DataEncoder.Encode(damage, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppOwnerBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out isFirst, buffer, offset);
		offset = DataEncoder.Decode(out damage, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
