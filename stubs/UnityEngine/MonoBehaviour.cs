// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke), yield instructions and the by-name method calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// StartCoroutine returns nothing in this stub, unlike Unity, which returns a Coroutine
		/// handle that can be yielded or passed to StopCoroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy || dying)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return;
			}
			Routine r = new Routine { owner = this, root = routine };
			r.stack.Push(routine);
			EngineHost.routines.Add(r);
			r.Step();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Routine r in EngineHost.routines) if (r.owner == this && r.root == routine) r.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Routine r in EngineHost.routines) if (r.owner == this) r.done = true;
		}

		// Calls the parameterless method of that name (any visibility) after time simulated seconds.
		public void Invoke(string methodName, float time)
		{
			MethodInfo m = Life.Find(GetType(), methodName);
			if (m == null) Console.Error.WriteLine("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else EngineHost.invokes.Add(new EngineHost.Pending { target = this, method = m, at = EngineHost.now + time });
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.invokes.RemoveAll(p => p.target == this && p.method.Name == methodName);
		}

		internal override void Deactivate()
		{
			base.Deactivate();
			StopAllCoroutines();
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	internal class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal int frame;
		internal double until;
		internal bool eof, done;

		// Runs to the next yield; a yielded IEnumerator runs as a sub-coroutine at once.
		internal void Step()
		{
			eof = false;
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Life.Report(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator sub) { stack.Push(sub); continue; }
				frame = EngineHost.FrameCount;
				until = y is WaitForSeconds w ? EngineHost.now + w.seconds : 0;
				eof = y is WaitForEndOfFrame;
				return;
			}
			done = true;
		}
	}

	internal static class Life
	{
		internal const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		// The parameterless method of that name, most derived declaration first, private ones too.
		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
			return cache[(type, name)] = m;
		}

		internal static void Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m != null) Invoke(c, m, null);
		}

		internal static void Invoke(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		internal static void Report(Exception e) { Console.Error.WriteLine(e); }
	}
}
