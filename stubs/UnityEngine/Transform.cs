// Stand-in for Unity's Transform (UnityEngine): the position and rotation of a scene object.
namespace UnityEngine
{
	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation;
		public readonly GameObject gameObject;

		public Transform(GameObject gameObject)
		{
			this.gameObject = gameObject;
		}

		public Transform transform
		{
			get { return this; }
		}
	}
}
