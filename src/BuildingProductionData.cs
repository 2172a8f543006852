/// <summary>
/// A building's production process.
/// </summary>
public class BuildingProductionData : EntityDataComponent
{
	public BuildingProductionData() : base(TypeID.Building_Production)
	{
	}

	/// <summary>
	/// Called when the processing a worker was doing for the building is cancelled.
	/// </summary>
	public void OnCancelBuildingProcessing()
	{
		// The freed worker looks for another grown field.
		((Building)entity).CheckForIdleWorkerUnits();
	}
}
