// Stand-in for UnityEngine.Behaviour, MonoBehaviour and coroutines (engine not rebuilt): enabled with OnEnable/OnDisable, StartCoroutine and its yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool onEnabled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!awoken || !gameObject.live) return;
				if (value && !onEnabled) { onEnabled = true; Engine.Send(this, "OnEnable", null); }
				else if (!value && onEnabled) { onEnabled = false; Engine.Send(this, "OnDisable", null); }
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs the routine up to its first yield now; the rest runs once a frame after the Updates.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			c.Advance();
			if (!c.done) Engine.coroutines.Add(c);
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int frame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool ready
		{
			get
			{
				if (waitFor is AsyncOperation op) return op.isDone;
				if (waitFor is Coroutine c) return c.done;
				return true;
			}
		}

		// Runs until the next yield that waits (or the end); a yielded IEnumerator runs nested first.
		internal void Advance()
		{
			frame = Time.frameCount;
			waitFor = null;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitFor = current;
				return;
			}
			done = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
