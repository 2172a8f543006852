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

	public override string ToString()
	{
		return "TransportBoat[{0}] {1} docked:{2} workers:{3}".FormatString(uid, typeId, dockedPort, workerUnits.ConvertAll(_unit => _unit.typeId + "#" + _unit.uid).PrintList());
	}
}
