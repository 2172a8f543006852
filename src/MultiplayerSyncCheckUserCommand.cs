/// <summary>
/// Sends the host's sync check sample for a tick to the clients, which compare it with their own.
/// </summary>
public class MultiplayerSyncCheckUserCommand : UserCommand
{
	public int tick;
	public SyncCheckData syncCheckData;
	public bool isFromHost;

	public MultiplayerSyncCheckUserCommand()
	{
	}

	public MultiplayerSyncCheckUserCommand(int tick, int[] unitUIds, int[] unitPosXs, int[] unitPosYs, int[] itemUIds, int[] itemLastCurrentStorageAddedTicks, bool isFromHost)
	{
		this.tick = tick;
		syncCheckData = new SyncCheckData() {
			unitUIds = unitUIds,
			unitPosXs = unitPosXs,
			unitPosYs = unitPosYs,
			itemUIds = itemUIds,
			itemLastCurrentStorageAddedTicks = itemLastCurrentStorageAddedTicks
		};
		this.isFromHost = isFromHost;
	}

	public override bool Process()
	{
		throw new System.NotImplementedException("issue 10");
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}
}
