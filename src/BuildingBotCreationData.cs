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
	/// null) over the roads to the demanding building's flag or the route's first flag. A route
	/// and its carrier know each other from here on.
	/// </summary>
	public void CreateAndDeployUnit(UnitDemand unitDemand, Flag sourceFlag)
	{
		Building building = (Building)entity;
		Unit unit = Game.instance.CreateUnit(unitDemand.unitTypeId, sourceFlag != null ? sourceFlag.layer : building.occupierData.mainBaseLayer, unitDemand.player, building, unitDemand.buildingUnitId);
		unit.sourceDemand = unitDemand;
		LandRoute landRoute = unitDemand.sourcingEntity as LandRoute;
		if (landRoute != null)
		{
			unit.landRoute = landRoute;
			landRoute.unit = unit;
		}
		Flag targetFlag = landRoute != null ? landRoute.flag1 : ((Building)unitDemand.sourcingEntity).flag;
		unit.MoveTo(sourceFlag != null ? RoutePathfinder.GetPath(sourceFlag, targetFlag) : new System.Collections.Generic.List<FloorTileLayer>());
	}
}
