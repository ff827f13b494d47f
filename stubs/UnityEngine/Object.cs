// Stands in for the Unity engine API: Object (null semantics, Instantiate, Destroy), Component, Behaviour.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Copier.Instantiate(original, null, null, null, true);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copier.Instantiate(original, null, position, rotation, true);
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) => Copier.Instantiate(original, parent, null, null, worldPositionStays);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static void Destroy(Object obj, float t = 0)
		{
			if (obj is null) return;
			if (t > 0) Engine.After(obj, t, () => Engine.toDestroy.Add(obj));
			else Engine.toDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { if (!(obj is null)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// Searches only components, so passing the GameObject type gives an empty array here,
		/// whereas Unity returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) => Engine.comps.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, onEnabled;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (value) Engine.Enable(this); else Engine.Disable(this);
			}
		}
		public bool isActiveAndEnabled => on && go.activeInHierarchy;
	}

	// Instantiate: copies the hierarchy and the serializable fields, pointing references inside it at the copies.
	static class Copier
	{
		public static Object Instantiate(Object original, Transform parent, Vector3? pos, Quaternion? rot, bool worldStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// An object with no GameObject gets a shallow memberwise copy, so arrays or lists
				// it holds stay shared with the original, whereas Unity copies its serialized
				// data.
				var o = (Object)Clone(original);
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<(Component src, Component c)>();
			var root = CloneTree(srcGo, map, made);
			root.name = srcGo.name + "(Clone)";
			foreach (var (src, c) in made)
			{
				if (src is Transform) continue;
				bool all = c.GetType().Namespace?.StartsWith("UnityEngine") == true;
				for (var t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (all || Serialized(f)) f.SetValue(c, Copy(f.GetValue(src), map, all, 0));
			}
			var rt = root.transform;
			if (parent == null || worldStays) { rt.localPosition = srcGo.transform.position; rt.localRotation = srcGo.transform.rotation; }
			if (parent != null) rt.SetParent(parent, worldStays);
			if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
			if (root.activeInHierarchy) Engine.Activate(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> made)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.active = src.active;
			map[src] = go;
			var st = src.transform; var t = (RectTransform)go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			var sr = (RectTransform)st;
			t.pivot = sr.pivot; t.sizeDelta = sr.sizeDelta;
			map[st] = t;
			made.Add((st, t));
			foreach (var c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var n = go.Add(c.GetType(), false);
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				map[c] = n;
				made.Add((c, n));
			}
			foreach (var ch in st.children)
			{
				var cg = CloneTree(ch.gameObject, map, made);
				cg.transform.SetParent(t, false);
			}
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
			return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		internal static object Copy(object v, Dictionary<object, object> map, bool all, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Events.UnityEventBase e: return e.Copy(map);
				case Delegate d: return Rebind(d, map);
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, all, depth + 1), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Copy(x, map, all, depth + 1));
					return nl;
				case IDictionary dic when all:
					var nd = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry x in dic) nd[x.Key] = Copy(x.Value, map, all, depth + 1);
					return nd;
			}
			var type = v.GetType();
			if (type.IsValueType || (type.Attributes & TypeAttributes.Serializable) == 0 || type.Namespace?.StartsWith("System") == true || depth > 7) return v;
			var copy = Clone(v);
			// Inside a nested serializable object every field is copied, private and NonSerialized
			// ones included, whereas Unity carries over only the fields it serializes.
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, Copy(f.GetValue(v), map, all, depth + 1));
			return copy;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		internal static object Clone(object o) => memberwise.Invoke(o, null);

		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate r = null;
			foreach (var p in d.GetInvocationList())
				r = Delegate.Combine(r, p.Target != null && map.TryGetValue(p.Target, out var t) ? Delegate.CreateDelegate(p.GetType(), t, p.Method) : p);
			return r;
		}
	}
}
