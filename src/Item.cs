/// <summary>
/// One item carried between buildings: sourced for a target building, it waits at flags for its
/// next route and is carried over each by the route's carrier.
/// </summary>
public class Item : Entity
{
	public ItemID typeId
	{
		get { return (ItemID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public Building sourceBuilding;
	public Unit creatorUnit;
	/// <summary>
	/// The demand the item was sourced for, if any.
	/// </summary>
	public ItemDemand itemDemand;
	/// <summary>
	/// The building the item was sourced for, if any.
	/// </summary>
	public Building targetBuilding;
	/// <summary>
	/// The route the item waits at its flag to be carried over; null while carried or stored.
	/// </summary>
	public LandRoute nextLandRoute;
	public EntityStorageData currentStorage;
	/// <summary>
	/// The tick the item was last put into a storage; -1 before that.
	/// </summary>
	public int lastCurrentStorageAddedTick = -1;

	public void OnCreation(Player owner, Building sourceBuilding, Unit creatorUnit)
	{
		AddDataComponent(new EntityOwnerData() { owner = owner });
		this.sourceBuilding = sourceBuilding;
		this.creatorUnit = creatorUnit;
		owner.items.Add(this);
	}

	/// <summary>
	/// Leaves its storage and demand before it is destroyed; shouldRedemand asks for a replacement.
	/// </summary>
	public void OnPreDestroy(bool shouldRedemand)
	{
		currentStorage?.RemoveItem(this);
		if (shouldRedemand && itemDemand != null)
		{
			UnityEngine.Debug.Log(GetName() + " #" + uid + " is asked for again by " + itemDemand.sourcingBuilding.GetName() + " #" + itemDemand.sourcingBuilding.uid + ", tick " + Game.instance.gameTick);
			itemDemand.amount++;
			Game.instance.UpdateItemDemand(itemDemand);
		}
		itemDemand = null;
	}

	int ppSourceBuildingUId, ppCreatorUnitUId, ppTargetBuildingUId, ppNextLandRouteUId, ppItemDemandIndex;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity(sourceBuilding, buffer, offset);
		offset = DataEncoder.EncodeEntity(creatorUnit, buffer, offset);
		offset = DataEncoder.Encode(lastCurrentStorageAddedTick, buffer, offset);
		offset = DataEncoder.EncodeEntity(targetBuilding, buffer, offset);
		offset = DataEncoder.EncodeEntity(nextLandRoute, buffer, offset);
		offset = DataEncoder.Encode(targetBuilding != null ? targetBuilding.itemDemands.IndexOf(itemDemand) : -1, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out ppSourceBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out ppCreatorUnitUId, buffer, offset);
		offset = DataEncoder.Decode(out lastCurrentStorageAddedTick, buffer, offset);
		offset = DataEncoder.Decode(out ppTargetBuildingUId, buffer, offset);
		offset = DataEncoder.Decode(out ppNextLandRouteUId, buffer, offset);
		offset = DataEncoder.Decode(out ppItemDemandIndex, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	/// <summary>
	/// Rejoins its owner's items and its target's demand; its storage links it back
	/// (EntityStorageData.OnPostDeserialise).
	/// </summary>
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		sourceBuilding = Game.instance.GetEntityByUId<Building>(ppSourceBuildingUId);
		creatorUnit = Game.instance.GetEntityByUId<Unit>(ppCreatorUnitUId);
		targetBuilding = Game.instance.GetEntityByUId<Building>(ppTargetBuildingUId);
		nextLandRoute = Game.instance.GetEntityByUId<LandRoute>(ppNextLandRouteUId);
		itemDemand = ppItemDemandIndex > -1 ? targetBuilding.itemDemands[ppItemDemandIndex] : null;
		ownerData.owner.items.Add(this);
	}
}
