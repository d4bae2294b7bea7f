// Stand-in for the Unity engine: the Object base (fake null, Destroy, Instantiate, FindObjectOfType) and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed, dying;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Destroy takes effect at once in this stub, unlike Unity, which delays the actual
		/// destruction until after the current Update loop. A Transform is skipped here without a
		/// message, where Unity logs an error.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is null || obj.dying || obj is Transform) return;
			obj.dying = true;
			obj.Kill();
			obj.destroyed = true;
		}

		internal virtual void Kill() { }

		/// <summary>
		/// DontDestroyOnLoad does nothing in this stub, unlike Unity, which keeps the object alive
		/// when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			return EngineHost.comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.comps.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		// Clones the GameObject tree with its components; references into the tree point at the clones.
		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) { Object o = (Object)original.MemberwiseClone(); o.destroyed = o.dying = false; return o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = src.CloneTree(map, null);
			root.name = src.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray())
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					Remap(c, t, map);
			if (src.activeSelf) root.SetActive(true);
			return (Object)map[original];
		}

		static void Remap(object o, Type t, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.FieldType.IsValueType) f.SetValue(o, Copy(f.GetValue(o), map));
		}

		// Objects of the tree map to their clones; arrays and lists are copied; delegates on cloned
		// targets are rebound; [Serializable] classes of the game are cloned; anything else is shared.
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string) return v;
			if (map.TryGetValue(v, out object r)) return r;
			Type t = v.GetType();
			if (v is Delegate d)
				return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out object nt)
					? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
			if (v is Array a)
			{
				Array na = (Array)a.Clone();
				if (!t.GetElementType().IsValueType) for (int i = 0; i < na.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Copy(e, map));
				return nl;
			}
			if (v is Object || !t.IsDefined(typeof(SerializableAttribute), false) || !t.IsClass || (t.Namespace ?? "").StartsWith("System")) return v;
			object c = RuntimeClone(v);
			map[v] = c;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType) Remap(c, b, map);
			return c;
		}

		static readonly MethodInfo cloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object RuntimeClone(object v) { return cloneMethod.Invoke(v, null); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
