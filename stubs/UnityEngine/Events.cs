// Stands in for the Unity engine API: UnityAction and UnityEvent, with persistent (by name) listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> calls = new List<Delegate>();
		internal List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

		public void RemoveAllListeners() => calls.Clear();
		/// <summary>
		/// Unity's UnityEventBase has no public method like this one; there, persistent listeners
		/// are added through the editor's UnityEventTools.
		/// </summary>
		public void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add((target, method, arg));

		internal void Fire(object eventArg, Action<Delegate> call)
		{
			foreach (var p in persistent.ToArray())
				if (p.target != null && !Engine.CallByName(p.target, p.method, p.arg ?? eventArg))
					Debug.LogWarning("UnityEvent: no method " + p.method + " on " + p.target.name);
			foreach (var d in calls.ToArray()) call(d);
		}

		internal UnityEventBase Copy(Dictionary<object, object> map)
		{
			var e = (UnityEventBase)MemberwiseClone();
			e.calls = calls.Select(d => (Delegate)Copier.Copy(d, map, false, 0)).ToList();
			e.persistent = persistent.Select(p => ((Object)Copier.Copy(p.target, map, false, 0), p.method, p.arg)).ToList();
			return e;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void Invoke() => Fire(null, d => ((UnityAction)d)());
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public void Invoke(T0 arg0) => Fire(arg0, d => ((UnityAction<T0>)d)(arg0));
	}
}
