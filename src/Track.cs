using System.Collections.Generic;

/// <summary>
/// One laid track piece. Its shape is its TrackInfo; the layers it covers are in occupierData.
/// </summary>
public class Track : Entity
{
	int[] ppPlatformNeighbourUIds;

	public TrackID typeId
	{
		get { return (TrackID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}

	/// <summary>
	/// The station platform layers that sit beside this track.
	/// </summary>
	public List<TrainPlatformLayer> platformNeighbours = new List<TrainPlatformLayer>();

	/// <summary>
	/// Height of the track's start; its end is endHeightChange above.
	/// </summary>
	public int height;

	public void OnCreation(Player owner, FloorTileLayer mainBaseLayer, int height, FloorIntVector2 rotation, Track sourceTrack, List<FloorTileLayer> supportingLayers)
	{
		this.height = height;
		AddDataComponent(new EntityOwnerData() { owner = owner });
		AddDataComponent(new EntityOccupierData());
		occupierData.OccupyLayers(mainBaseLayer, supportingLayers, rotation, FloorTileLayer.OccupierType.HARD);
		// Platforms already standing beside the track take it as their neighbour.
		foreach(FloorTileLayer layer in supportingLayers)
		{
			foreach(FloorIntVector2 dir in FloorIntVector2.GetDirections())
			{
				FloorTile tile = Game.instance.floorData.GetFloorTile(layer.coord + dir);
				for(int i = 0; tile != null && i < tile.layers.Count; i++)
				{
					if(tile.layers[i].occupier is TrainPlatformLayer platformLayer && platformLayer.IsTrackAdjacent(layer))
					{
						AddPlatformNeighbour(platformLayer);
					}
				}
			}
		}
		occupierData.RefreshFloor();
	}

	/// <summary>
	/// The way the track leaves its end layer.
	/// </summary>
	FloorIntVector2 GetEndDirection()
	{
		return FloorIntVector2.Rotate(occupierData.rotation, GetInfo<TrackInfo>().endRotation);
	}

	/// <summary>
	/// The layer the track ends on, where the next piece joins.
	/// </summary>
	public FloorTileLayer GetEndLayer()
	{
		FloorIntVector2 endCoord = occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(GetInfo<TrackInfo>().endOffset, occupierData.rotation.ToRotationInt()) - GetEndDirection();
		FloorTileLayer endLayer = occupierData.additionalBaseLayers.Find(_layer => _layer.coord == endCoord);
		return endLayer ?? occupierData.mainBaseLayer;
	}

	/// <summary>
	/// The track joined to this one at the given connection, in the track's own frame (NORTH is the
	/// end, SOUTH the start); null when none is joined there.
	/// </summary>
	public Track GetTrackNeighbourByLocalConnection(FloorIntVector2 localConnection)
	{
		bool isEnd = localConnection == FloorIntVector2.NORTH;
		if(!isEnd && localConnection != FloorIntVector2.SOUTH)
		{
			return null;
		}
		FloorIntVector2 dir = isEnd ? GetEndDirection() : FloorIntVector2.Reverse(occupierData.rotation);
		FloorIntVector2 cell = (isEnd ? GetEndLayer().coord : occupierData.mainBaseLayer.coord) + dir;
		int connectionHeight = isEnd ? height + GetInfo<TrackInfo>().endHeightChange : height;
		FloorTile tile = Game.instance.floorData.GetFloorTile(cell);
		for(int i = 0; tile != null && i < tile.layers.Count; i++)
		{
			if(tile.layers[i].occupier is Track track && track != this && track.HasConnection(cell, FloorIntVector2.Reverse(dir), connectionHeight))
			{
				return track;
			}
		}
		return null;
	}

	/// <summary>
	/// Whether one of the track's ends is on cell, leaving it in direction dir at that height.
	/// </summary>
	bool HasConnection(FloorIntVector2 cell, FloorIntVector2 dir, int connectionHeight)
	{
		if(cell == occupierData.mainBaseLayer.coord && dir == FloorIntVector2.Reverse(occupierData.rotation) && connectionHeight == height)
		{
			return true;
		}
		return cell == GetEndLayer().coord && dir == GetEndDirection() && connectionHeight == height + GetInfo<TrackInfo>().endHeightChange;
	}

	/// <summary>
	/// Whether a train other than the given one (null: any train) stands on this track.
	/// </summary>
	public bool IsBlocked(Train ignoreTrain)
	{
		return Game.instance.trainEngines.Exists(_engine => _engine.currentTrack == this && _engine.train != ignoreTrain)
			|| Game.instance.trainHoppers.Exists(_hopper => _hopper.currentTrack == this && _hopper.train != ignoreTrain);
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
		base.OnPostDeserialise();
		platformNeighbours = Game.instance.GetEntitiesByUIds<TrainPlatformLayer>(ppPlatformNeighbourUIds);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntities(platformNeighbours, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeEntities(out ppPlatformNeighbourUIds, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public override string ToString()
	{
		return "Track[{0}] {1} {2}".FormatString(uid, typeId, occupierData != null && occupierData.mainBaseLayer != null ? occupierData.mainBaseLayer.coord.ToString() : "-");
	}
#endregion
}
