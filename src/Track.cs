using System.Collections.Generic;

/// <summary>
/// One laid track piece. Its shape is its TrackInfo; the layers it covers are in occupierData.
/// </summary>
public class Track : Entity
{
	public TrackID typeId
	{
		get { return (TrackID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	/// <summary>
	/// The station platform layers that sit beside this track.
	/// </summary>
	public List<TrainPlatformLayer> platformNeighbours = new List<TrainPlatformLayer>();

	public void OnCreation(Player owner, FloorTileLayer mainBaseLayer, int height, FloorIntVector2 rotation, Track sourceTrack, List<FloorTileLayer> supportingLayers)
	{
		throw new System.NotImplementedException("issue 5");
	}

	/// <summary>
	/// The layer the track ends on, where the next piece joins.
	/// </summary>
	public FloorTileLayer GetEndLayer()
	{
		throw new System.NotImplementedException("issue 5");
	}

	/// <summary>
	/// The track joined to this one at the given connection, in the track's own frame (NORTH is the
	/// end, SOUTH the start); null when none is joined there.
	/// </summary>
	public Track GetTrackNeighbourByLocalConnection(FloorIntVector2 localConnection)
	{
		throw new System.NotImplementedException("issue 5");
	}

	/// <summary>
	/// Whether a train other than the given one (null: any train) stands on this track.
	/// </summary>
	public bool IsBlocked(Train ignoreTrain)
	{
		throw new System.NotImplementedException("issue 5");
	}

	public void AddPlatformNeighbour(TrainPlatformLayer platformLayer)
	{
		if(!platformNeighbours.Contains(platformLayer))
		{
			platformNeighbours.Add(platformLayer);
		}
	}

	public void RemovePlatformNeighbour(TrainPlatformLayer platformLayer)
	{
		platformNeighbours.Remove(platformLayer);
	}

#region Overrides
	public override void OnPostDeserialise()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		throw new System.NotImplementedException("issue 9");
	}

	public override string ToString()
	{
		return "Track[{0}] {1} {2}".FormatString(uid, typeId, occupierData != null && occupierData.mainBaseLayer != null ? occupierData.mainBaseLayer.coord.ToString() : "-");
	}
#endregion
}
