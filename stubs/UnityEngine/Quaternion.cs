// Stand-in for Unity's Quaternion (UnityEngine): a rotation, kept here as its Euler angles in degrees.
namespace UnityEngine
{
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { eulerAngles = euler };
		}
	}
}
