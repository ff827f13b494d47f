// Stands in for the Unity engine API: GameObject (components, active state, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool prefab, keep, active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			prefab = Engine.prefabDepth > 0;
			// Every object gets a RectTransform here, unlike Unity, where a new GameObject gets a
			// plain Transform.
			transform = new RectTransform { go = this };
			comps.Add(transform);
			if (!prefab) Engine.roots.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.go.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was && !value) Engine.Deactivate(this);
			else if (!was && activeInHierarchy) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Add(type, true);
		internal Component Add(Type type, bool wake)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			if (wake)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (GetComponent(r.m_Type0) == null) Add(r.m_Type0, true);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (!prefab)
			{
				Engine.comps.Add(c);
				if (Engine.built != null) Engine.built.Add(c);
				else if (wake) Engine.Wake(c);
			}
			return c;
		}

		IEnumerable<Component> Live => comps.Where(c => !c.destroyed);
		public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => Live.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in transform.children.ToArray())
				foreach (var g in ch.go.Tree(includeInactive)) yield return g;
		}

		public void SendMessage(string method, object value = null)
		{
			bool any = false;
			foreach (var c in GetComponents<MonoBehaviour>())
				any |= Engine.CallByName(c, method, value);
			if (!any) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			IEnumerable<GameObject> start = name.StartsWith("/") ? Engine.Roots().Where(g => g.activeSelf) : Engine.Roots().SelectMany(g => g.Tree(false));
			foreach (var g in start.Where(g => g.name == parts[name.StartsWith("/") ? 1 : 0]))
			{
				var t = g.transform;
				for (int i = name.StartsWith("/") ? 2 : 1; t != null && i < parts.Length; i++)
					t = t.children.FirstOrDefault(c => c.name == parts[i] && c.go.activeSelf && !c.destroyed);
				if (t != null) return t.go;
			}
			return null;
		}
	}
}
