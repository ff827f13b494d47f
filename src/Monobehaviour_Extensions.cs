using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Monobehaviour_Extensions
{

	/// <summary>
	/// Wraps the routine so the caller gets a typed handle that also holds the Unity coroutine.
	/// </summary>
	public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
	{
		Coroutine<T> coroutine2 = new Coroutine<T>();
		coroutine2.coroutine = obj.StartCoroutine(coroutine2.InternalRoutine(coroutine));
		return coroutine2;
	}
}
