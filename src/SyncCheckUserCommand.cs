/// <summary>
/// Records a sync check sample in a single player game, so a replay can compare its own state
/// at the same tick.
/// </summary>
public class SyncCheckUserCommand : UserCommand
{
	public SyncCheckData syncCheckData;

	public SyncCheckUserCommand()
	{
	}

	public SyncCheckUserCommand(int[] unitUIds, int[] unitPosXs, int[] unitPosYs, int[] itemUIds, int[] itemLastCurrentStorageAddedTicks)
	{
		syncCheckData = new SyncCheckData() {
			unitUIds = unitUIds,
			unitPosXs = unitPosXs,
			unitPosYs = unitPosYs,
			itemUIds = itemUIds,
			itemLastCurrentStorageAddedTicks = itemLastCurrentStorageAddedTicks
		};
	}

	public override bool Process()
	{
		throw new System.NotImplementedException("issue 6");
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
