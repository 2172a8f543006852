using System.Collections.Generic;

/// <summary>
/// A boat that carries goods between ports, crewed by worker units.
/// </summary>
public class TransportBoat : Boat
{
	public List<Unit> workerUnits = new List<Unit>();
	/// <summary>
	/// The port the boat is heading for, and the one it is docked at (null at sea).
	/// </summary>
	public Building targetPort;
	public Building dockedPort;

	public void AddWorkerUnit(Unit unit)
	{
		workerUnits.Add(unit);
	}

	public void HeadToPort(Building port)
	{
		targetPort = port;
		dockedPort = null;
	}

	/// <summary>
	/// Docks at the port the boat is heading for.
	/// </summary>
	public void DockAtPort()
	{
		dockedPort = targetPort;
		layer = targetPort.occupierData.mainBaseLayer;
	}

	int[] ppWorkerUnitUIds;
	int ppTargetPortUId, ppDockedPortUId;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntities(workerUnits, buffer, offset);
		offset = DataEncoder.EncodeEntity(targetPort, buffer, offset);
		offset = DataEncoder.EncodeEntity(dockedPort, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeEntities(out ppWorkerUnitUIds, buffer, offset);
		offset = DataEncoder.Decode(out ppTargetPortUId, buffer, offset);
		offset = DataEncoder.Decode(out ppDockedPortUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		workerUnits = Game.instance.GetEntitiesByUIds<Unit>(ppWorkerUnitUIds);
		targetPort = Game.instance.GetEntityByUId<Building>(ppTargetPortUId);
		dockedPort = Game.instance.GetEntityByUId<Building>(ppDockedPortUId);
	}

	public override string ToString()
	{
		return "TransportBoat[{0}] {1} docked:{2} workers:{3}".FormatString(uid, typeId, dockedPort, workerUnits.ConvertAll(_unit => _unit.typeId + "#" + _unit.uid).PrintList());
	}
}
