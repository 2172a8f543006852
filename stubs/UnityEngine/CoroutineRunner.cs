// Stand-in for Unity's coroutine scheduler (UnityEngine): keeps the running coroutines; the host steps them once per frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class CoroutineRunner
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(routine);
			running.Add(coroutine);
			coroutine.Step();
			if (coroutine.isDone)
			{
				running.Remove(coroutine);
			}
			return coroutine;
		}

		/// <summary>
		/// Resumes every coroutine that was running when the frame's step began, in start order;
		/// coroutines started during the step run their first part at once and resume next frame.
		/// </summary>
		public static void Step()
		{
			Coroutine[] frameCoroutines = running.ToArray();
			foreach (Coroutine coroutine in frameCoroutines)
			{
				coroutine.Step();
			}
			running.RemoveAll(c => c.isDone);
		}
	}
}
