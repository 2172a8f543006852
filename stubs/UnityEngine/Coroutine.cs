// Stand-in for Unity's Coroutine (UnityEngine): a running routine started by StartCoroutine; yielding it waits until it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Coroutine
	{
		/// <summary>
		/// The routine and the nested IEnumerators it yielded; the top one runs.
		/// </summary>
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

		/// <summary>
		/// A Coroutine or WWW the routine waits for; null when it waits for nothing.
		/// </summary>
		object waitingFor;

		public bool isDone { get; private set; }

		/// <summary>
		/// True when the routine (or one it waited for) ended with an exception.
		/// </summary>
		public bool isFailed { get; private set; }

		internal Coroutine(IEnumerator routine)
		{
			stack.Push(routine);
		}

		internal void Stop()
		{
			stack.Clear();
			waitingFor = null;
			isDone = true;
		}

		/// <summary>
		/// Resumes the routine until it yields null or something not finished yet, or ends. A nested
		/// IEnumerator runs to its end before the routine that yielded it goes on. An exception is
		/// logged and ends the routine, as Unity does.
		/// </summary>
		internal void Step()
		{
			while (!isDone)
			{
				if (waitingFor is Coroutine coroutine)
				{
					if (!coroutine.isDone)
					{
						return;
					}
					if (coroutine.isFailed)
					{
						isFailed = true;
						Stop();
						return;
					}
				}
				else if (waitingFor is WWW www && !www.isDone)
				{
					return;
				}
				waitingFor = null;

				if (stack.Count == 0)
				{
					isDone = true;
					return;
				}

				IEnumerator top = stack.Peek();
				bool hasMoved;
				try
				{
					hasMoved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError("Coroutine stopped by " + e.GetType().Name + ": " + e.Message);
					isFailed = true;
					Stop();
					return;
				}

				if (!hasMoved)
				{
					stack.Pop();
					continue;
				}

				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					stack.Push(nested);
				}
				else if (yielded is Coroutine || yielded is WWW)
				{
					waitingFor = yielded;
				}
				else
				{
					// null (or any other yield instruction) waits one frame.
					return;
				}
			}
		}
	}
}
