// Stands in for the Unity engine API: Animator and legacy Animation; animation events are scene data (AddEvent).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Runs timed callbacks registered with AddEvent, keyed by state or trigger name; nothing is
	/// animated.
	/// </summary>
	[Serializable]
	class AnimEvents
	{
		List<(string key, float after, string method, object arg)> list = new List<(string, float, string, object)>();
		internal void Add(string key, float after, string method, object arg) => list.Add((key, after, method, arg));

		// A null method with a string arg moves the animator into that state (a transition) after the delay.
		internal void Fire(Behaviour owner, string key, Action<string> enter)
		{
			if (!owner.isActiveAndEnabled) return;
			foreach (var e in list.Where(e => e.key == key).ToArray())
				Engine.After(owner, e.after, () =>
				{
					if (!owner.isActiveAndEnabled) return;
					if (e.method == null) { if (e.arg is string s) enter(s); return; }
					bool any = false;
					foreach (var mb in owner.GetComponents<MonoBehaviour>()) any |= Engine.CallByName(mb, e.method, e.arg);
					if (!any) Debug.LogError("AnimationEvent '" + e.method + "' on '" + owner.name + "' has no receiver!");
				});
		}
		internal static void Stop(Behaviour owner) { foreach (var t in Engine.timers) if (t.owner == owner) t.dead = true; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state == name;
	}

	public class Animator : Behaviour
	{
		AnimEvents events = new AnimEvents();
		string state = "";
		public float speed = 1;
		public void AddEvent(string key, float afterSeconds, string method, object arg = null) => events.Add(key, afterSeconds, method, arg);
		// "State>trigger" keys fire only when the trigger is set in that state (a transition from that state).
		public void SetTrigger(string name) { events.Fire(this, name, Enter); events.Fire(this, state + ">" + name, Enter); }
		/// <summary>
		/// Does nothing; Unity clears a set trigger.
		/// </summary>
		public void ResetTrigger(string name) { }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => Enter(stateName);
		/// <summary>
		/// Ignores the hash and re-enters the current state; Unity plays the state with that hash.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) => Enter(state);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
		void Enter(string s) { state = s; events.Fire(this, s, Enter); }
		void OnEnable() => Enter("");
		void OnDisable() => AnimEvents.Stop(this);
	}

	public class Animation : Behaviour
	{
		AnimEvents events = new AnimEvents();
		public bool playAutomatically = true;
		public void AddEvent(string key, float afterSeconds, string method, object arg = null) => events.Add(key, afterSeconds, method, arg);
		public bool Play(string animation = "") { events.Fire(this, animation, s => Play(s)); return true; }
		public void Stop() => AnimEvents.Stop(this);
		void OnEnable() { if (playAutomatically) Play(); }
		void OnDisable() => Stop();
	}
}
