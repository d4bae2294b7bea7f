// Stand-in for the Unity engine: GameObject, Component, Behaviour and Transform (hierarchy, activation, lifecycle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		/// <summary>
		/// Any string can be set as the tag; Unity throws when the tag is not defined in its tag
		/// list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Changed(was);
		}

		internal void Changed(bool was)
		{
			bool now = activeInHierarchy;
			if (!was && now) Activated();
			else if (was && !now) Deactivated();
		}

		internal void Activated()
		{
			foreach (Component c in components.ToArray()) { if (!activeInHierarchy) return; c.Activate(); }
			foreach (Transform t in transform.children.ToArray()) if (t.gameObject.active && activeInHierarchy) t.gameObject.Activated();
		}

		internal void Deactivated()
		{
			foreach (Component c in components.ToArray()) c.Deactivate();
			foreach (Transform t in transform.children.ToArray()) if (t.gameObject.active) t.gameObject.Deactivated();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			EngineHost.comps.Add(c);
			if (activeInHierarchy) c.Activate();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		// Depth first, self first, active objects only.
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T r = GetComponent<T>();
			if (r != null) return r;
			foreach (Transform t in transform.children)
				if ((r = t.gameObject.GetComponentInChildren<T>()) != null) return r;
			return default(T);
		}

		// Calls the method of that name on each component: with the value when it takes one, else without.
		public void SendMessage(string methodName, object value = null)
		{
			// When no component has the method nothing happens, whereas Unity by default logs an
			// error for a message with no receiver.
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed) continue;
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				{
					MethodInfo[] ms = t.GetMethods(Life.Flags).Where(m => m.Name == methodName).ToArray();
					MethodInfo one = value == null ? null : ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
					MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
					if (one != null) { Life.Invoke(c, one, new[] { value }); break; }
					if (none != null) { Life.Invoke(c, none, null); break; }
				}
			}
		}

		internal override void Kill()
		{
			foreach (Component c in components.ToArray()) Destroy(c);
			foreach (Transform t in transform.children.ToArray()) Destroy(t.gameObject);
			transform.destroyed = true;
			EngineHost.dead.Add(this);
		}

		internal GameObject CloneTree(Dictionary<object, object> map, Transform parent)
		{
			GameObject go = new GameObject(name) { tag = tag, layer = layer, active = parent != null && active };
			map[this] = go;
			map[transform] = go.transform;
			go.transform.localPosition = transform.localPosition;
			go.transform.localScale = transform.localScale;
			go.transform.localRotation = transform.localRotation;
			if (parent != null) go.transform.Link(parent);
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				Component k = c.Clone();
				k.gameObject = go;
				go.components.Add(k);
				EngineHost.comps.Add(k);
				map[c] = k;
			}
			foreach (Transform t in transform.children) t.gameObject.CloneTree(map, go.transform);
			return go;
		}
	}

	public class Component : Object
	{
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal virtual bool on { get { return true; } }

		internal void Activate()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; Life.Call(this, "Awake"); }
			if (on && !enabledCalled && !dying && gameObject.activeInHierarchy) { enabledCalled = true; Life.Call(this, "OnEnable"); }
		}

		internal virtual void Deactivate()
		{
			if (enabledCalled) { enabledCalled = false; Life.Call(this, "OnDisable"); }
		}

		internal override void Kill()
		{
			Deactivate();
			if (awoken) Life.Call(this, "OnDestroy");
			gameObject.components.Remove(this);
			EngineHost.comps.Remove(this);
		}

		internal Component Clone()
		{
			Component k = (Component)MemberwiseClone();
			k.destroyed = k.dying = k.awoken = k.started = k.enabledCalled = false;
			return k;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		internal override bool on { get { return _enabled; } }

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!awoken || dying || !gameObject.activeInHierarchy) return;
				if (value && !enabledCalled) { enabledCalled = true; Life.Call(this, "OnEnable"); }
				else if (!value && enabledCalled) { enabledCalled = false; Life.Call(this, "OnDisable"); }
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 position
		{
			get { return _parent is null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}
		public Vector3 lossyScale { get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		// Local point to world through the parents' positions and scales (rotation is not applied).
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + Vector3.Scale(localScale, p);
			return _parent is null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!(_parent is null)) p = _parent.InverseTransformPoint(p);
			return Div(p - localPosition, localScale);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			// Only world position and scale are kept; rotation is neither kept nor applied,
			// whereas Unity also keeps the world rotation.
			Vector3 wp = position, ws = lossyScale;
			Link(parent);
			if (!worldPositionStays) return;
			localPosition = parent is null ? wp : parent.InverseTransformPoint(wp);
			localScale = parent is null ? ws : Div(ws, parent.lossyScale);
		}

		internal void Link(Transform p)
		{
			if (ReferenceEquals(p, _parent)) return;
			bool was = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			gameObject.Changed(was);
		}
	}
}
