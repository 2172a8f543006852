/// <summary>
/// The multiplayer lobby's state: the scenario chosen for the game, and the host's last sync
/// check sample.
/// </summary>
public class MultiplayerManager : ResourceSingleton<MultiplayerManager>
{
	public ScenarioGame activeScenarioGame;
	public int lastHostSyncCheckTick;
	public SyncCheckData lastHostSyncCheckData;

	public void SetLastHostSyncCheckData(int tick, SyncCheckData syncCheckData)
	{
		lastHostSyncCheckTick = tick;
		lastHostSyncCheckData = syncCheckData;
	}
}
