/*
 * Links a train platform to the track beside it so the track knows about the platform. On creation
 * it finds adjacent tracks and registers itself with each one through AddPlatformNeighbour. On
 * destroy it repeats the same lookup and unregisters. The lookup checks only the tile opposite the
 * platform's rotation and takes the nearest floor layer below that tile. It accepts that layer's
 * Track only when the height drop equals the platform info's heightOffset.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainPlatformLayer : Structure
{
	public override void OnCreation(Player owner, Building parentBuilding, FloorTileLayer layer, FloorIntVector2 rotation)
	{
		base.OnCreation(owner, parentBuilding, layer, rotation);

		// The list is borrowed from ReusableData and handed back after use.
		List<Track> matchList = ReusableData.GetTrackList();
		GetAdjacentTracks(matchList);

		Debug.LogFormat("---- layer: {0}, tracks: {1}", layer.coord, matchList.PrintList());

		int i = matchList.Count;
		while(i-- > 0)
		{
			matchList[i].AddPlatformNeighbour(this);
		}

		ReusableData.Release(matchList);
	}

	protected override void OnDestroy()
	{
		// Mirrors OnCreation, so the same tracks that were linked are found and unlinked.
		List<Track> matchList = ReusableData.GetTrackList();
		GetAdjacentTracks(matchList);

		int i = matchList.Count;
		while(i-- > 0)
		{
			matchList[i].RemovePlatformNeighbour(this);
		}

		ReusableData.Release(matchList);

		base.OnDestroy();
	}

	public override bool CanRemove(out ValidityResultType resultType)
	{
		resultType = ValidityResultType.None;
		return false;
	}

	/// <summary>
	/// Only the direction opposite the rotation passes the test, so at most one track is added.
	/// Passing checkHeights as false skips the height rule. Example: a platform top height of 3, a
	/// heightOffset of 1 and a track layer top height of 2 give 3 - 2 == 1, so the track is added.
	/// </summary>
	public void GetAdjacentTracks(List<Track> matchList, bool checkHeights = true)
	{
		int heightOffset = GetInfo<TrainPlatformInfo>().heightOffset;

        var dirs = FloorIntVector2.GetDirections();
		int i = dirs.Count;
		while(i-- > 0)
		{
			if(dirs[i] == FloorIntVector2.Reverse(occupierData.rotation))
			{
				FloorTileLayer otherLayer = Game.instance.floorData.GetFloorTileLayerBelow(occupierData.mainBaseLayer.coord + dirs[i], occupierData.mainBaseLayer.topHeight);
				Track track;
				if(otherLayer != null && otherLayer.HasOccupier<Track>(out track))
				{
					if(!checkHeights || occupierData.mainBaseLayer.topHeight - otherLayer.topHeight == heightOffset)
					{
						matchList.Add(track);
					}
				}
			}
		}
	}

	public bool IsTrackAdjacent(FloorTileLayer layer)
	{
		int heightOffset = GetInfo<TrainPlatformInfo>().heightOffset;

        var dirs = FloorIntVector2.GetDirections();
		int i = dirs.Count;
		while(i-- > 0)
		{
			if(dirs[i] == FloorIntVector2.Reverse(occupierData.rotation))
			{
				FloorTileLayer otherLayer = Game.instance.floorData.GetFloorTileLayerBelow(occupierData.mainBaseLayer.coord + dirs[i], occupierData.mainBaseLayer.topHeight);
				Track track;
				if(otherLayer != null && otherLayer.HasOccupier<Track>(out track))
				{
					// This is the same lookup as GetAdjacentTracks with the height check always
					// on. It also requires the given layer's occupier to be that track.
					if(occupierData.mainBaseLayer.topHeight - otherLayer.topHeight == heightOffset && layer.occupier == track)
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	public override string ToString()
	{
		// "-" is shown when there is no occupier data or base layer yet.
		return "TrainPlatform[{0}] {1}".FormatString(uid, occupierData != null && occupierData.mainBaseLayer != null ? occupierData.mainBaseLayer.coord.ToString() : "-");
	}
}
