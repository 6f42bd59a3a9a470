// Stand-in for the Unity engine's coroutines and yield instructions: a plain runtime, not Unity.
// A coroutine runs to its first yield at once, then resumes after Update on later frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float a_Seconds) { m_Seconds = a_Seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_Method;
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private object m_Waiting;
		private float m_WaitStart;
		private int m_YieldFrame;
		private bool m_Yielded;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour a_Owner, IEnumerator a_Routine, string a_Method)
		{
			m_Owner = a_Owner;
			m_Root = a_Routine;
			m_Method = a_Method;
			if (a_Routine != null) m_Stack.Push(a_Routine);
			else m_Done = true;
		}

		internal bool Stop(bool a_Match)
		{
			if (a_Match) m_Done = true;
			return a_Match;
		}

		private bool Ready()
		{
			if (Time.frameCount <= m_YieldFrame) return false;
			if (m_Waiting is WaitForSeconds) return Time.time - m_WaitStart >= ((WaitForSeconds)m_Waiting).m_Seconds;
			if (m_Waiting is Coroutine) return ((Coroutine)m_Waiting).m_Done;
			if (m_Waiting is AsyncOperation) return ((AsyncOperation)m_Waiting).isDone;
			// Null, WaitForEndOfFrame, WaitForFixedUpdate and any other value resume on the next
			// frame's coroutine pass; Unity resumes WaitForEndOfFrame later in the same frame and
			// WaitForFixedUpdate after the next physics step.
			return true;
		}

		// Runs the routine until its next yield that waits; true while it goes on.
		internal bool Advance()
		{
			while (!m_Done)
			{
				if (m_Yielded)
				{
					if (!Ready()) return true;
					m_Waiting = null;
					m_Yielded = false;
				}
				IEnumerator l_Top = m_Stack.Peek();
				bool l_More;
				try
				{
					l_More = l_Top.MoveNext();
				}
				catch (System.Exception l_Exception)
				{
					Engine.s_Exceptions.Add(l_Exception);
					Debug.LogException(l_Exception);
					m_Done = true;
					break;
				}
				if (m_Done) break;
				if (!l_More)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) m_Done = true;
					continue;
				}
				object l_Current = l_Top.Current;
				if (l_Current is IEnumerator)
				{
					m_Stack.Push((IEnumerator)l_Current);
					continue;
				}
				if (l_Current is Coroutine && ((Coroutine)l_Current).m_Done) continue;
				m_Waiting = l_Current;
				m_WaitStart = Time.time;
				m_YieldFrame = Time.frameCount;
				m_Yielded = true;
				return true;
			}
			return false;
		}
	}
}
