/// <summary>
/// A single player game's sync check sample, kept in the command history so replays carry it.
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

	/// <summary>
	/// A single player game has no peer to compare with: the sample is only kept in the history.
	/// </summary>
	public override bool Process()
	{
		return true;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(syncCheckData, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out syncCheckData, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
