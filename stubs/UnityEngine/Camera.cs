// Stand-in for Unity's Camera (UnityEngine): a camera looking straight at the floor, so screen and world points are the same.
namespace UnityEngine
{
	public class Camera
	{
		public static Camera main = new Camera();

		public float orthographicSize;

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}
}
