using System;
using System.Collections.Generic;

/// <summary>
/// An integer coordinate or direction on the floor grid; y grows north. A struct, so a copy can be
/// flipped or rotated without touching the original.
/// Corner indices of a layer: 0 = north-west, 1 = north-east, 2 = south-west, 3 = south-east.
/// </summary>
public struct FloorIntVector2 : ISerialisable, IEquatable<FloorIntVector2>
{
	public int x;
	public int y;

	public static readonly FloorIntVector2 NORTH = new FloorIntVector2(0, 1);
	public static readonly FloorIntVector2 EAST = new FloorIntVector2(1, 0);
	public static readonly FloorIntVector2 SOUTH = new FloorIntVector2(0, -1);
	public static readonly FloorIntVector2 WEST = new FloorIntVector2(-1, 0);
	public static readonly FloorIntVector2 ZERO = new FloorIntVector2(0, 0);
	public static readonly FloorIntVector2 DEFAULT_ROTATION = NORTH;
	public static readonly FloorIntVector2 INVALID = new FloorIntVector2(int.MinValue, int.MinValue);

	public FloorIntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	#region operators
	public static FloorIntVector2 operator +(FloorIntVector2 a, FloorIntVector2 b)
	{
		return new FloorIntVector2(a.x + b.x, a.y + b.y);
	}

	public static FloorIntVector2 operator +(FloorIntVector2 a, int b)
	{
		return new FloorIntVector2(a.x + b, a.y + b);
	}

	public static FloorIntVector2 operator -(FloorIntVector2 a, FloorIntVector2 b)
	{
		return new FloorIntVector2(a.x - b.x, a.y - b.y);
	}

	public static FloorIntVector2 operator *(FloorIntVector2 a, int b)
	{
		return new FloorIntVector2(a.x * b, a.y * b);
	}

	public static bool operator ==(FloorIntVector2 a, FloorIntVector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(FloorIntVector2 a, FloorIntVector2 b)
	{
		return a.x != b.x || a.y != b.y;
	}

	public bool Equals(FloorIntVector2 other)
	{
		return x == other.x && y == other.y;
	}

	public override bool Equals(object obj)
	{
		return obj is FloorIntVector2 other && Equals(other);
	}

	public override int GetHashCode()
	{
		return unchecked((x * 73856093) ^ (y * 19349663));
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
	#endregion

	#region rotation
	/// <summary>
	/// Turns this vector by quarter turns clockwise (N → E → S → W), one by default; negative
	/// values turn anticlockwise.
	/// </summary>
	public void Rotate(int rotation = 1)
	{
		int turns = ((rotation % 4) + 4) % 4;
		for (int i = 0; i < turns; i++)
		{
			int oldX = x;
			x = y;
			y = -oldX;
		}
	}

	public static FloorIntVector2 Rotate(FloorIntVector2 v, int rotation)
	{
		v.Rotate(rotation);
		return v;
	}

	/// <summary>
	/// Rotates v by the quarter turns that take NORTH to the given rotation.
	/// </summary>
	public static FloorIntVector2 Rotate(FloorIntVector2 v, FloorIntVector2 rotation)
	{
		return Rotate(v, rotation.ToRotationInt());
	}

	/// <summary>
	/// N = 0, E = 1, S = 2, W = 3; other vectors take the direction of their larger axis.
	/// </summary>
	public int ToRotationInt()
	{
		int ax = x < 0 ? -x : x;
		int ay = y < 0 ? -y : y;
		if (ay >= ax)
		{
			return y >= 0 ? 0 : 2;
		}
		return x > 0 ? 1 : 3;
	}

	/// <summary>
	/// Degrees clockwise from north about the up axis: N = 0, E = 90, S = 180, W = 270.
	/// </summary>
	public float ConvertToDegrees()
	{
		return ToRotationInt() * 90f;
	}

	/// <summary>
	/// Mirrors across the north-south axis (negates x).
	/// </summary>
	public void Flip()
	{
		x = -x;
	}

	public static FloorIntVector2 Flip(FloorIntVector2 v)
	{
		v.Flip();
		return v;
	}

	public static FloorIntVector2 Reverse(FloorIntVector2 v)
	{
		return new FloorIntVector2(-v.x, -v.y);
	}
	#endregion

	#region distance
	/// <summary>
	/// Euclidean distance rounded down.
	/// </summary>
	public static int Distance(FloorIntVector2 a, FloorIntVector2 b)
	{
		long dx = a.x - b.x;
		long dy = a.y - b.y;
		return (int)Math.Floor(Math.Sqrt(dx * dx + dy * dy));
	}

	/// <summary>
	/// True when b lies within distance of a, compared squared so no root is taken.
	/// </summary>
	public static bool CheapDistanceCheck(FloorIntVector2 a, FloorIntVector2 b, float distance)
	{
		float dx = a.x - b.x;
		float dy = a.y - b.y;
		return dx * dx + dy * dy <= distance * distance;
	}
	#endregion

	#region directions and corners
	/// <summary>
	/// The four directions in rotation order: N, E, S, W.
	/// </summary>
	public static List<FloorIntVector2> GetDirections()
	{
		return new List<FloorIntVector2>() { NORTH, EAST, SOUTH, WEST };
	}

	/// <summary>
	/// The corners of the three other tiles that share the vertex at the given corner, as offsets
	/// from this tile with the corner index on that tile.
	/// </summary>
	public static List<FloorIntVector2Corner> GetNeighbourCorners(int cornerIndex)
	{
		switch (cornerIndex)
		{
			case 0:
				return new List<FloorIntVector2Corner>() {
					new FloorIntVector2Corner(WEST, 1),
					new FloorIntVector2Corner(NORTH, 2),
					new FloorIntVector2Corner(new FloorIntVector2(-1, 1), 3),
				};
			case 1:
				return new List<FloorIntVector2Corner>() {
					new FloorIntVector2Corner(EAST, 0),
					new FloorIntVector2Corner(NORTH, 3),
					new FloorIntVector2Corner(new FloorIntVector2(1, 1), 2),
				};
			case 2:
				return new List<FloorIntVector2Corner>() {
					new FloorIntVector2Corner(WEST, 3),
					new FloorIntVector2Corner(SOUTH, 0),
					new FloorIntVector2Corner(new FloorIntVector2(-1, -1), 1),
				};
			case 3:
				return new List<FloorIntVector2Corner>() {
					new FloorIntVector2Corner(EAST, 2),
					new FloorIntVector2Corner(SOUTH, 1),
					new FloorIntVector2Corner(new FloorIntVector2(1, -1), 0),
				};
			default:
				return new List<FloorIntVector2Corner>();
		}
	}

	/// <summary>
	/// Mirrors four corner values across the north-south axis, as Flip does for coordinates:
	/// 0 ↔ 1 and 2 ↔ 3. Returns a new array.
	/// </summary>
	public static int[] FlipCorners(int[] corners)
	{
		if (corners == null)
		{
			return null;
		}
		return new int[] { corners[1], corners[0], corners[3], corners[2] };
	}

	/// <summary>
	/// Turns four corner values clockwise by the quarter turns of the rotation, as Rotate does for
	/// coordinates: the value at north-west moves to north-east, north-east to south-east, and so
	/// on. Returns a new array.
	/// </summary>
	public static int[] RotateCorners(int[] corners, FloorIntVector2 rotation)
	{
		if (corners == null)
		{
			return null;
		}
		int[] result = new int[] { corners[0], corners[1], corners[2], corners[3] };
		int turns = rotation.ToRotationInt();
		for (int i = 0; i < turns; i++)
		{
			int nw = result[0], ne = result[1], sw = result[2], se = result[3];
			result[1] = nw;
			result[3] = ne;
			result[2] = se;
			result[0] = sw;
		}
		return result;
	}
	#endregion

	#region serialisation
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(x, buffer, offset);
		offset = DataEncoder.Encode(y, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out x, buffer, offset);
		offset = DataEncoder.Decode(out y, buffer, offset);
		return offset;
	}
	#endregion
}
