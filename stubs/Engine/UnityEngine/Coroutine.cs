// Stands in for UnityEngine.Coroutine, WaitForSeconds and AsyncOperation: a script's routine that runs its first
// step at once and later steps from the frame loop (after Update), as Unity's coroutines do.
// Yields: null or any other value (next frame), WaitForSeconds (game time), a Coroutine (until it ends),
// an IEnumerator (run nested), WWW and AsyncOperation (until isDone).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool done;
		object waitFor;
		int waitFrame;
		double resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// runs until the next yield that waits
		internal void step()
		{
			waitFor = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.logException(e);
					finish();
					return;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						finish();
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				waitFor = y;
				waitFrame = EngineLoop.frameCount;
				if (y is WaitForSeconds)
					resumeAt = Time.now + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine && !((Coroutine)y).done)
					((Coroutine)y).waiters.Add(this);
				return;
			}
		}

		// whether the frame loop may run the next step
		internal bool ready()
		{
			if (done || EngineLoop.frameCount <= waitFrame)
				return false;
			if (waitFor is WaitForSeconds)
				return Time.now >= resumeAt - 1e-9;
			if (waitFor is Coroutine)
				return ((Coroutine)waitFor).done;
			if (waitFor is WWW)
				return ((WWW)waitFor).isDone;
			if (waitFor is AsyncOperation)
				return ((AsyncOperation)waitFor).isDone;
			return true;
		}

		internal void stop()
		{
			done = true;
			stack.Clear();
			owner.routines.Remove(this);
		}

		void finish()
		{
			stop();
			// a routine that waited for this one goes on at once
			foreach (Coroutine w in waiters.ToArray())
				if (!w.done && w.waitFor == this)
					w.step();
			waiters.Clear();
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
		bool m_allowSceneActivation = true;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }

		public bool allowSceneActivation
		{
			get { return m_allowSceneActivation; }
			set { m_allowSceneActivation = value; }
		}
	}
}
