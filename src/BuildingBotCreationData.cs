/// <summary>
/// A building that makes units (bots) for demands.
/// </summary>
public class BuildingBotCreationData : EntityDataComponent
{
	public BuildingBotCreationData() : base(TypeID.Building_Bot_Creation)
	{
	}

	/// <summary>
	/// Makes a unit for the demand and sends it out from sourceFlag (from the building itself when
	/// null) over the roads to the demanding building's flag or the route's first flag.
	/// </summary>
	public void CreateAndDeployUnit(UnitDemand unitDemand, Flag sourceFlag)
	{
		Building building = (Building)entity;
		Unit unit = Game.instance.CreateUnit(unitDemand.unitTypeId, sourceFlag != null ? sourceFlag.layer : building.occupierData.mainBaseLayer, unitDemand.player, building, unitDemand.buildingUnitId);
		unit.sourceDemand = unitDemand;
		Flag targetFlag = unitDemand.sourcingEntity is LandRoute landRoute ? landRoute.flag1 : ((Building)unitDemand.sourcingEntity).flag;
		unit.MoveTo(sourceFlag != null ? RoutePathfinder.GetPath(sourceFlag, targetFlag) : new System.Collections.Generic.List<FloorTileLayer>());
	}
}
