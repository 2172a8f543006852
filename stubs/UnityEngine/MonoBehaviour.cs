// Stand-in for Unity's MonoBehaviour (UnityEngine): a script on a GameObject. The host calls its Awake, Start and Update by reflection and steps its coroutines each frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour
	{
		/// <summary>
		/// Every component added with GameObject.AddComponent, in creation order. The host runs
		/// Start and Update on those that are enabled and whose object is active.
		/// </summary>
		public static readonly List<MonoBehaviour> liveBehaviours = new List<MonoBehaviour>();

		public GameObject gameObject;
		public Transform transform;
		public bool enabled = true;

		/// <summary>
		/// Runs the routine up to its first yield now; the host resumes it every frame until it ends.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return CoroutineRunner.Start(this, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
