// Stands in for the Unity engine API: MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System.Collections;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var r = Engine.Invoke(this, methodName, value, out bool found) as IEnumerator;
			if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return r == null ? null : Engine.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(string methodName) => Stop(c => c.name == methodName);
		public void StopCoroutine(IEnumerator routine) => Stop(c => c.root == routine);
		public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
		public void StopAllCoroutines() => Stop(c => true);
		void Stop(System.Func<Coroutine, bool> which)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && which(c))) c.done = true;
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.After(this, time, () => { Engine.Invoke(this, methodName, null, out bool found); if (!found) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); }, methodName, repeatRate);
		public void CancelInvoke() => Engine.Cancel(this, null);
		public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);
		public bool IsInvoking(string methodName) => Engine.timers.Any(t => !t.dead && t.owner == this && t.name == methodName);
		public bool IsInvoking() => Engine.timers.Any(t => !t.dead && t.owner == this && t.name != null);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}
}
