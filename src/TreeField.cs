/*
 * Models a field that grows on a timer, is harvested by an assigned worker unit and then regrows.
 * StartGrowth records the start tick and schedules a STRUCTURE_COMPLETE_GROWTH action. When
 * ProcessAction receives that action, CompleteGrowth asks the parent building to check for idle
 * workers. CompleteHarvest clears the worker and restarts growth. Timestamps, the unit uid and the
 * last harvest tick are saved, and the uid is resolved back to a unit after loading.
 */
using UnityEngine;

public class TreeField : Structure
{
	public int startGrowthTimestamp = -1;
	public int completeGrowthTimestamp = -1;

	public Unit assignedUnit { get; private set; }

	/// <summary>
	/// Holds the unit uid read by Deserialise; OnPostDeserialise turns it into assignedUnit, and -1
	/// means none.
	/// </summary>
	private int ppAssignedUnitUId = -1;

	public int sortWeight = 0;
	public int lastHarvestedTick = -1;

	public override void OnCreation(Player owner, Building parentBuilding, FloorTileLayer layer, FloorIntVector2 rotation)
	{
		// This is read before base.OnCreation, so it sees the building before this structure's
		// creation is handled. A building under construction or already at its structure limit
		// gives a tree that starts grown.
		var isSpawnerBuild = parentBuilding.IsUnderConstruction() || parentBuilding.structuresData.structures.Count >= parentBuilding.structuresData.maxStructuresPlaced;
		
		base.OnCreation(owner, parentBuilding, layer, rotation);

		CreateTimestampData();

		if(isSpawnerBuild)
		{
			// With no start stamp, any game tick of 1 or later makes IsFullyGrown true, and no
			// growth timer is scheduled.
			completeGrowthTimestamp = 1;
			CompleteGrowth();
		}
		else
		{
			StartGrowth();
		}

		RefreshNeighbours();
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();

		if(ppAssignedUnitUId > -1)
		{
			assignedUnit = Game.instance.GetEntityByUId<Unit>(ppAssignedUnitUId);
		}
		RefreshNeighbours(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(assignedUnit != null)
		{
			assignedUnit.CancelProduction();
			if(parentBuilding != null)
				parentBuilding.productionData.OnCancelBuildingProcessing();
		}
	}

	public override void StartDestruction(Player destroyer = null)
	{
		// This cancels the worker's production as OnDestroy does, then runs the lose and
		// destruction-start steps directly.
		if(assignedUnit != null)
		{
			assignedUnit.CancelProduction();
			if(parentBuilding != null)
				parentBuilding.productionData.OnCancelBuildingProcessing();
		}

		OnLose();
		OnDestructionStart();
	}

	public override bool ShouldDestroyOnLose()
	{
		return false;
	}

	public Unit.SubState StartUnitProcessAction()
	{
		return Unit.SubState.WORKER_PROCESSING_FARM_HARVESTING;
	}

	public override bool ProcessAction(int action)
	{
		// The base class gets the action first; only actions it does not handle reach the growth
		// cases.
		if(!base.ProcessAction(action))
		{
		switch((TimestampAction)action)
		{
			case TimestampAction.STRUCTURE_COMPLETE_GROWTH:
				CompleteGrowth();
				break;
			case TimestampAction.STRUCTURE_START_GROWTH:
				StartGrowth();
				break;
		}
		}

		return false;
	}

	private void StartGrowth()
	{
		startGrowthTimestamp = Game.instance.gameTick;
		// Growth ends growthTime ticks from now.
		completeGrowthTimestamp = timestampData.MarkNextTimestamp((int)TimestampAction.STRUCTURE_COMPLETE_GROWTH, GetInfo<TreeFieldInfo>().growthTime);
		AddEvent(EntityEvent.Type.StateChange);
	}

	private void CompleteGrowth()
	{
		parentBuilding.CheckForIdleWorkerUnits();
		AddEvent(EntityEvent.Type.StateChange);
	}

	public bool CompleteHarvest(Unit unit)
	{
		// A tree being destroyed keeps its unit and timers and reports the harvest as failed.
		if(state == State.UNDER_DESTRUCTION_1 || state == State.DESTRUCTION_COMPLETE)
		{
			return false;
		}

		startGrowthTimestamp = -1;
		completeGrowthTimestamp = -1;
		AddEvent(EntityEvent.Type.StateChange);
		UnassignUnit();
		StartGrowth();
		lastHarvestedTick = Game.instance.gameTick;
		return true;
	}

	public float GetGrowth()
	{
		if(IsFullyGrown())
		{
			return 1f;
		}

		if(startGrowthTimestamp > -1)
		{
			if(Game.instance.gameTick < completeGrowthTimestamp)
			{
				// 1f forces float division. Example: start 100, complete 300 and tick 150 give 50
				// / 200 = 0.25.
				return 1f * (Game.instance.gameTick - startGrowthTimestamp) / (completeGrowthTimestamp - startGrowthTimestamp);
			}
			else
			{
				return 1f;
			}
		}
		return 0;
	}

	public bool IsFullyGrown()
	{
		// The > 0 test keeps the -1 reset value from counting as grown.
		return completeGrowthTimestamp > 0 && Game.instance.gameTick >= completeGrowthTimestamp;
	}

	public override string GetStatus()
	{
		if(completeGrowthTimestamp > 0)
		{
			return I2.Loc.LocalizationManager.GetTranslation("FloraGrowthProgress").FormatString((int)(GetGrowth() * 100));
		}
		return "";
	}

	public void AssignUnit(Unit unit)
	{
		assignedUnit = unit;
	}

	public void UnassignUnit()
	{
		assignedUnit = null;
	}

	protected override void AssignDataComponent(EntityDataComponent dataComp)
	{
		base.AssignDataComponent(dataComp);

		if(dataComp.typeId == EntityDataComponent.TypeID.Storage)
		{
			storageData.onAddItem += StorageData_onAddItem;
		}
	}

	private void StorageData_onAddItem(EntityStorageData storageData, Item item)
	{
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(startGrowthTimestamp, buffer, offset);
		offset = DataEncoder.Encode(completeGrowthTimestamp, buffer, offset);
		// This field order must match Deserialise; a missing unit is written as -1.
		offset = DataEncoder.Encode(assignedUnit != null ? assignedUnit.uid : -1, buffer, offset);
		offset = DataEncoder.Encode(lastHarvestedTick, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out startGrowthTimestamp, buffer, offset);
		offset = DataEncoder.Decode(out completeGrowthTimestamp, buffer, offset);
		offset = DataEncoder.Decode(out ppAssignedUnitUId, buffer, offset);
		// Bundles below this version store no lastHarvestedTick, so the field keeps its current
		// value.
		if(Game.instance.currentBundleVersion >= 252)
		{
			offset = DataEncoder.Decode(out lastHarvestedTick, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
