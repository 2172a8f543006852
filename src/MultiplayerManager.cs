/// <summary>
/// The multiplayer lobby's state: the scenario chosen for the game, and the host's last sync
/// check sample.
/// </summary>
public class MultiplayerManager : ResourceSingleton<MultiplayerManager>
{
	public ScenarioGame activeScenarioGame;

	public void SetLastHostSyncCheckData(int tick, SyncCheckData syncCheckData)
	{
		throw new System.NotImplementedException("issue 10");
	}
}
