/// <summary>
/// The track piece types; the values match the pieces Tracks.Get() builds, plus the platform
/// track laid along a train station.
/// </summary>
public enum TrackID : byte
{
	STANDARD,
	SLOPE,
	SLOPE_UP_IN,
	SLOPE_UP_OUT,
	CURVE_LEFT,
	CURVE_RIGHT,
	SBEND_LEFT,
	SBEND_RIGHT,
	SLOPE_UP_CURVE_LEFT,
	SLOPE_UP_CURVE_RIGHT,
	SLOPE_UP_IN_AND_OUT,
	SLOPE_UP_IN_AND_OUT_SMALL,
	Train_Station_Platform,
}

// The next four modes are only named by their comparers in Tracks.cs; no code picks a value yet.
public enum TrackDirectionMode : byte
{
}

public enum TrackElevationMode : byte
{
}

public enum TrackStepMode : byte
{
}

public enum TrackSpecialMode : byte
{
}

/// <summary>
/// Whether a track is laid on the land layers under its offsets, or on layers the caller gives
/// (a bridge).
/// </summary>
public enum TrackLandMode : byte
{
	Land,
	Bridge,
}

public static class TrackIDExtensions
{
	public static TrackInfo ToInfo(this TrackID typeId)
	{
		return Game.instance.codex.GetInfo<TrackInfo>(EntityInfo.Type.TRACK, (byte)typeId);
	}
}
