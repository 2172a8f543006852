/*
 * Defines the catalogue of track pieces. Each TrackInfo gives a piece's tile footprint, optional
 * per-tile height values, an end offset, rotation and height change, and a length. Tracks.Get
 * builds this catalogue as a fresh list of twelve pieces on each call. TrackInfo's Serialise and
 * Deserialise move one piece's geometry through a byte buffer and then hand on to the EntityInfo
 * base. The comparer classes compare and hash their enum by its integer value.
 */
using System.Collections.Generic;

/// <summary>
/// Each comparer treats two values as equal exactly when their underlying numbers match (==) and
/// hashes by casting to int. The static instance lets callers share one comparer instead of
/// creating new ones.
/// </summary>
public class TrackIDComparer          : IEqualityComparer<TrackID>          { public bool Equals(TrackID          x, TrackID          y) { return (x == y); } public int GetHashCode(TrackID x)          { return (int)x; } public static TrackIDComparer          instance = new TrackIDComparer(); }
public class TrackDirectionModeComparer : IEqualityComparer<TrackDirectionMode> { public bool Equals(TrackDirectionMode x, TrackDirectionMode y) { return (x == y); } public int GetHashCode(TrackDirectionMode x) { return (int)x; } public static TrackDirectionModeComparer instance = new TrackDirectionModeComparer(); }
public class TrackElevationModeComparer : IEqualityComparer<TrackElevationMode> { public bool Equals(TrackElevationMode x, TrackElevationMode y) { return (x == y); } public int GetHashCode(TrackElevationMode x) { return (int)x; } public static TrackElevationModeComparer instance = new TrackElevationModeComparer(); }
public class TrackStepModeComparer    : IEqualityComparer<TrackStepMode>    { public bool Equals(TrackStepMode    x, TrackStepMode    y) { return (x == y); } public int GetHashCode(TrackStepMode x)    { return (int)x; } public static TrackStepModeComparer    instance = new TrackStepModeComparer(); }
public class TrackSpecialModeComparer : IEqualityComparer<TrackSpecialMode> { public bool Equals(TrackSpecialMode x, TrackSpecialMode y) { return (x == y); } public int GetHashCode(TrackSpecialMode x) { return (int)x; } public static TrackSpecialModeComparer instance = new TrackSpecialModeComparer(); }
public class TrackLandModeComparer    : IEqualityComparer<TrackLandMode>    { public bool Equals(TrackLandMode    x, TrackLandMode    y) { return (x == y); } public int GetHashCode(TrackLandMode x)    { return (int)x; } public static TrackLandModeComparer    instance = new TrackLandModeComparer(); }

public class TrackInfo : EntityInfo
{
	/// <summary>
	/// This class's Serialise does not write typeId; it is reached as a byte through byteTypeId.
	/// </summary>
	public TrackID typeId;
	/// <summary>
	/// One entry per tile the piece covers, as coordinates relative to the piece origin. Sloped
	/// pieces also give four height values per tile.
	/// </summary>
	public List<TrackBaseOffset> baseOffsets = new List<TrackBaseOffset>();

	/// <summary>
	/// For every entry in Get, sizeOffset is the covered tile farthest from the origin, and
	/// endOffset lies one tile beyond the footprint. Straight pieces and S-bends extend along y;
	/// curves extend along x (CURVE_LEFT covers x -1..0 and ends at x -2).
	/// </summary>
	public FloorIntVector2 endOffset;
	public FloorIntVector2 sizeOffset;

	/// <summary>
	/// In Get, only curves have a non-zero endRotation: 3 for left, 1 for right. endHeightChange is
	/// 0 for flat pieces; in each sloped piece it equals the largest value in its heightChanges
	/// arrays.
	/// </summary>
	public int   endRotation;
	public int   endHeightChange;
	public float trackLength;

#region Overrides
	/// <summary>
	/// The cast to byte keeps only the low eight bits, so a TrackID must lie in 0..255 to come back
	/// unchanged.
	/// </summary>
	public override byte byteTypeId
	{
		get => (byte)typeId;
		set => typeId = (TrackID)value;
	}

	/// <summary>
	/// Writes this class's fields before the base class's data, so the base data follows them in
	/// the buffer. Deserialise reads in the same order, so any change here must be mirrored there.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
		offset = DataEncoder.EncodeObj (endOffset,   buffer, offset);
		offset = DataEncoder.EncodeObj (sizeOffset,  buffer, offset);
		offset = DataEncoder.Encode    (endRotation, buffer, offset);

		offset = DataEncoder.Encode(endHeightChange, buffer, offset);
		offset = DataEncoder.Encode(trackLength,     buffer, offset);

		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// Mirrors Serialise field for field, with no version gates, so every track entry has one fixed
	/// layout.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
		offset = DataEncoder.DecodeObj <FloorIntVector2>(out endOffset,  buffer, offset);
		offset = DataEncoder.DecodeObj <FloorIntVector2>(out sizeOffset, buffer, offset);
		offset = DataEncoder.Decode    (out endRotation, buffer, offset);

		offset = DataEncoder.Decode(out endHeightChange, buffer, offset);
		offset = DataEncoder.Decode(out trackLength,     buffer, offset);

		return base.Deserialise(buffer, offset);
	}
#endregion
}

public class Tracks
{
	/// <summary>
	/// Builds new objects on every call, so a caller can change the list or its entries without
	/// affecting later calls.
	/// </summary>
	public static List<TrackInfo> Get()
	{
		List<TrackInfo> infos = new List<TrackInfo>();

		infos.Add(new TrackInfo
		{
			typeId 			  = TrackID.STANDARD,
			baseOffsets       = new List<TrackBaseOffset>() { new TrackBaseOffset() { coord = new FloorIntVector2(0, 0) } },
			endOffset         = new FloorIntVector2(0, 1),
			sizeOffset        = new FloorIntVector2(0, 0),
			endRotation       = 0,
			endHeightChange   = 0,
			trackLength		  = 1f
		});

		// A single tile whose heightChanges {2,2,0,0} reach the 2 that endHeightChange records.
		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.SLOPE,
			baseOffsets       = new List<TrackBaseOffset>() { new TrackBaseOffset() { coord = new FloorIntVector2(0, 0), heightChanges = new int[] { 2,2,0,0 } } },
			endOffset         = new FloorIntVector2(0, 1),
			sizeOffset        = new FloorIntVector2(0, 0),
			endRotation       = 0,
			endHeightChange   = 2,
			trackLength		  = 1f
		});
		
		// SLOPE_UP_IN, SLOPE_UP_OUT and SLOPE_UP_IN_AND_OUT_SMALL hold identical data: a flat
		// tile, then a {2,2,0,0} tile, ending two tiles forward with height change 2. Only typeId
		// tells them apart.
		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.SLOPE_UP_IN,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 0), heightChanges = new int[] { 0,0,0,0 } },
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 1), heightChanges = new int[] { 2,2,0,0 } }
			},
			endOffset         = new FloorIntVector2(0, 2),
			sizeOffset        = new FloorIntVector2(0, 1),
			endRotation       = 0,
			endHeightChange   = 2,
			trackLength		  = 2f
		});

		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.SLOPE_UP_OUT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 0), heightChanges = new int[] { 0,0,0,0 } },
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 1), heightChanges = new int[] { 2,2,0,0 } }
			},
			endOffset         = new FloorIntVector2(0, 2),
			sizeOffset        = new FloorIntVector2(0, 1),
			endRotation       = 0,
			endHeightChange   = 2,
			trackLength		  = 2f
		});

		// The two plain curves cover a 2x2 block to one side and mirror each other in x. Each uses
		// the same tiles as its sloped counterpart further down.
		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.CURVE_LEFT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 0) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 1) },
				new TrackBaseOffset() { coord = new FloorIntVector2(-1, 0) },
				new TrackBaseOffset() { coord = new FloorIntVector2(-1, 1) }
			},
			endOffset         = new FloorIntVector2(-2, 1),
			sizeOffset        = new FloorIntVector2(-1, 1),
			endRotation       = 3,
			endHeightChange   = 0,
			trackLength		  = 2.356f
		});

		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.CURVE_RIGHT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 0) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 1) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 1, 0) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 1, 1) }
			},
			endOffset         = new FloorIntVector2(2, 1),
			sizeOffset        = new FloorIntVector2(1, 1),
			endRotation       = 1,
			endHeightChange   = 0,
			trackLength		  = 2.356f
		});

		// S-bends move one column sideways at y 1 and finish in that column with endRotation 0.
		// Their length, 3.4, is shared by both directions.
		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.SBEND_LEFT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 0) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 1) },
				new TrackBaseOffset() { coord = new FloorIntVector2(-1, 1) },
				new TrackBaseOffset() { coord = new FloorIntVector2(-1, 2) },
			},
			endOffset         = new FloorIntVector2(-1, 3),
			sizeOffset        = new FloorIntVector2(-1, 2),
			endRotation       = 0,
			endHeightChange   = 0,
			trackLength		  = 3.4f
		});

		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.SBEND_RIGHT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 0) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 1) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 1, 1) },
				new TrackBaseOffset() { coord = new FloorIntVector2( 1, 2) },
			},
			endOffset         = new FloorIntVector2(1, 3),
			sizeOffset        = new FloorIntVector2(1, 2),
			endRotation       = 0,
			endHeightChange   = 0,
			trackLength		  = 3.4f
		});


		// Climbs 4 over the curve. Column x -1 reaches 4 ({4,2,0,0}, {4,2,4,2}) while column x 0
		// reaches only 2.
		infos.Add(new TrackInfo
		{
			typeId 			  = TrackID.SLOPE_UP_CURVE_LEFT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 0), heightChanges = new int[]{ 2, 1, 0, 0} },
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 1), heightChanges = new int[]{ 2, 2, 2, 1} },
				new TrackBaseOffset() { coord = new FloorIntVector2(-1, 0), heightChanges = new int[]{ 4, 2, 0, 0} },
				new TrackBaseOffset() { coord = new FloorIntVector2(-1, 1), heightChanges = new int[]{ 4, 2, 4, 2} }
			},
			endOffset         = new FloorIntVector2(-2, 1),
			sizeOffset        = new FloorIntVector2(-1, 1),
			endRotation       = 3,
			endHeightChange   = 4,
			trackLength		  = 2.356f
		});

		// Mirrors the left sloped curve in x: column x 1 reaches 4 and column x 0 reaches 2, again
		// ending at rotation 1 with height change 4.
		infos.Add(new TrackInfo()
		{
			typeId 			  = TrackID.SLOPE_UP_CURVE_RIGHT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 0), heightChanges = new int[]{ 1, 2, 0, 0} },
				new TrackBaseOffset() { coord = new FloorIntVector2( 0, 1), heightChanges = new int[]{ 1, 2, 2, 2} },
				new TrackBaseOffset() { coord = new FloorIntVector2( 1, 0), heightChanges = new int[]{ 2, 4, 0, 0} },
				new TrackBaseOffset() { coord = new FloorIntVector2( 1, 1), heightChanges = new int[]{ 2, 4, 2, 4} }
			},
			endOffset         = new FloorIntVector2(2, 1),
			sizeOffset        = new FloorIntVector2(1, 1),
			endRotation       = 1,
			endHeightChange   = 4,
			trackLength		  = 2.356f
		});

		// Rises to 4 over three tiles. The first pair of each tile equals the second pair of the
		// next tile along y: tile 0 {1,1,..} meets tile 1 {..,1,1}, and tile 1 {2,2,..} meets tile
		// 2 {..,2,2}.
		infos.Add(new TrackInfo
		{
			typeId 			  = TrackID.SLOPE_UP_IN_AND_OUT,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 0), heightChanges = new int[] { 1,1,0,0 } },
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 1), heightChanges = new int[] { 2,2,1,1 } },
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 2), heightChanges = new int[] { 4,4,2,2 } }
			},
			endOffset         = new FloorIntVector2(0, 3),
			sizeOffset        = new FloorIntVector2(0, 2),
			endRotation       = 0,
			endHeightChange   = 4,
			trackLength		  = 3f
		});
		
		infos.Add(new TrackInfo
		{
			typeId 			  = TrackID.SLOPE_UP_IN_AND_OUT_SMALL,
			baseOffsets       = new List<TrackBaseOffset>()
			{
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 0), heightChanges = new int[] { 0,0,0,0 } },
				new TrackBaseOffset() { coord = new FloorIntVector2(0, 1), heightChanges = new int[] { 2,2,0,0 } }
			},
			endOffset         = new FloorIntVector2(0, 2),
			sizeOffset        = new FloorIntVector2(0, 1),
			endRotation       = 0,
			endHeightChange   = 2,
			trackLength		  = 2f
		});

		// Holds twelve entries, in the order added above.
		return infos;
	}
}
