using System.Collections.Generic;

/// <summary>
/// A player's building. Its footprint and entrances come from its BuildingInfo; what it does
/// (constructing, producing, making units, holding structures...) is in its data components.
/// </summary>
public class Building : Entity
{
	public enum State
	{
		UNDER_CONSTRUCTION,
		UNDER_FREE_CONSTRUCTION,
		ACTIVE,
		/// <summary>
		/// Requested at creation: becomes active at once.
		/// </summary>
		AUTO_ACTIVATE,
		/// <summary>
		/// Requested at creation: replaces a matched building of the same type.
		/// </summary>
		AUTO_UPGRADED,
		/// <summary>
		/// The local player's headquarters while its introduction plays.
		/// </summary>
		HEADQUARTERS_INTRO,
	}

	public BuildingID typeId
	{
		get { return (BuildingID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	public Age age;
	public State state;
	public bool isFlipped;
	/// <summary>
	/// The flag at the building's entrance, where its units and items come and go.
	/// </summary>
	public Flag flag;

	/// <summary>
	/// Unit demands this building is the source of.
	/// </summary>
	public List<UnitDemand> unitDemands = new List<UnitDemand>();

	public BuildingActiveNeedsData activeNeedsData;
	public BuildingBotCreationData botCreationData;
	public BuildingProductionData productionData;
	public BuildingStructuresData structuresData;
	public BuildingTrainStationData trainStationData;
	public BuildingTemporaryStorageData temporaryStorageData;
	public EntityStorageData incomingStorageData;

	/// <summary>
	/// Sets the building up on its layers; baseLayer is the base origin, additionalBaseLayers every
	/// layer it occupies, entranceLayers where its paths start.
	/// </summary>
	public void OnCustomCreation(Player owner, Age age, State initialState, FloorIntVector2 rotation, FloorTileLayer baseLayer, FloorIntVector2 baseCoord, List<FloorTileLayer> additionalBaseLayers,
		List<FloorTileLayer> entranceLayers, bool isFlipped, List<Flag> createdFlags, bool isConstructionPaused)
	{
		throw new System.NotImplementedException("issue 4");
	}

	/// <summary>
	/// Runs once the building and its additional structures exist.
	/// </summary>
	public void OnPostCreation()
	{
		throw new System.NotImplementedException("issue 4");
	}

	public void SetState(State newState)
	{
		throw new System.NotImplementedException("issue 4");
	}

	public bool IsUnderConstruction()
	{
		return state == State.UNDER_CONSTRUCTION || state == State.UNDER_FREE_CONSTRUCTION;
	}

	/// <summary>
	/// Whether the building can make a unit itself for one of its demands.
	/// </summary>
	public bool CanCreateUnit()
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void CreateAndDeployUnit(UnitDemand unitDemand, Flag sourceFlag)
	{
		throw new System.NotImplementedException("issue 6");
	}

	/// <summary>
	/// Gives work to idle worker units, e.g. when a field has grown.
	/// </summary>
	public void CheckForIdleWorkerUnits()
	{
		throw new System.NotImplementedException("issue 6");
	}

	public void AddUnitDemand(UnitDemand unitDemand)
	{
		unitDemands.Add(unitDemand);
	}

	public void RemoveUnitDemand(UnitDemand unitDemand)
	{
		unitDemands.Remove(unitDemand);
	}

	/// <summary>
	/// Recomputes which flags and roads the building is connected through.
	/// </summary>
	public void ReassignTransportConnections()
	{
		throw new System.NotImplementedException("issue 4");
	}

#region Overrides
	protected override void AssignDataComponent(EntityDataComponent dataComp)
	{
		base.AssignDataComponent(dataComp);

		switch(dataComp.typeId)
		{
			case EntityDataComponent.TypeID.Building_Active_Needs:
				activeNeedsData = (BuildingActiveNeedsData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Bot_Creation:
				botCreationData = (BuildingBotCreationData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Production:
				productionData = (BuildingProductionData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Structures:
				structuresData = (BuildingStructuresData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Train_Station:
				trainStationData = (BuildingTrainStationData)dataComp;
				break;
			case EntityDataComponent.TypeID.Building_Temporary_Storage:
				temporaryStorageData = (BuildingTemporaryStorageData)dataComp;
				break;
			case EntityDataComponent.TypeID.Incoming_Storage:
				incomingStorageData = (EntityStorageData)dataComp;
				break;
		}
	}

	/// <summary>
	/// First of the three load passes (before boats, tracks and trains are linked).
	/// </summary>
	public void OnPostDeserialise0()
	{
		throw new System.NotImplementedException("issue 9");
	}

	/// <summary>
	/// Last load pass, after the players are linked.
	/// </summary>
	public void OnPostDeserialise2()
	{
		throw new System.NotImplementedException("issue 9");
	}
#endregion
}
