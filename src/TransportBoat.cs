/// <summary>
/// A boat that carries goods between ports, crewed by worker units.
/// </summary>
public class TransportBoat : Boat
{
	public void AddWorkerUnit(Unit unit)
	{
		throw new System.NotImplementedException("issue 5");
	}

	public void HeadToPort(Building port)
	{
		throw new System.NotImplementedException("issue 5");
	}

	public void DockAtPort()
	{
		throw new System.NotImplementedException("issue 5");
	}
}
