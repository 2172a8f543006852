/*
 * Carries one tick's sample of unit uids and positions and item uids and last storage ticks from
 * one peer to another. Process takes the receiver's own sample for that tick out of
 * Game.multiplayerSyncCheckDataDict, compares all five arrays and logs whether they match. Process
 * always returns true.
 */
using System;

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

	/// <summary>
	/// A client compares the host's sample with its own of the same tick and logs the result.
	/// </summary>
	public override bool Process()
	{
		// Remove both reads and drops the local sample, so each tick is compared at most once. If
		// there is no local sample for the tick, nothing is compared.
		if (!Game.instance.multiplayerSyncCheckDataDict.Remove(tick, out SyncCheckData own))
		{
			return true;
		}
		SyncCheckData host = syncCheckData;
		// SequenceEqual needs equal lengths and equal elements in the same order, so the same
		// units listed in a different order still count as a mismatch.
		bool isSame = own.unitUIds.AsSpan().SequenceEqual(host.unitUIds) && own.unitPosXs.AsSpan().SequenceEqual(host.unitPosXs) && own.unitPosYs.AsSpan().SequenceEqual(host.unitPosYs)
			&& own.itemUIds.AsSpan().SequenceEqual(host.itemUIds) && own.itemLastCurrentStorageAddedTicks.AsSpan().SequenceEqual(host.itemLastCurrentStorageAddedTicks);
		if (isSame)
		{
			UnityEngine.Debug.Log("SYNC CHECK OK - tick: " + tick);
		}
		else
		{
			UnityEngine.Debug.LogError("SYNC CHECK MISMATCH - tick: " + tick);
		}
		return true;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(tick, buffer, offset);
		offset = DataEncoder.EncodeObj(syncCheckData, buffer, offset);
		offset = DataEncoder.Encode(isFromHost, buffer, offset);
		// This command's own fields are written before the base fields, and Deserialise reads them
		// back in that same order.
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out tick, buffer, offset);
		offset = DataEncoder.DecodeObj(out syncCheckData, buffer, offset);
		offset = DataEncoder.Decode(out isFromHost, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
