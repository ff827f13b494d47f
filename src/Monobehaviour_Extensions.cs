/*
 * Adds a typed StartCoroutine overload that runs the routine through a Coroutine<T> wrapper and
 * returns that wrapper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Monobehaviour_Extensions
{

	public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
	{
		Coroutine<T> typedCoroutine = new Coroutine<T>();
		typedCoroutine.coroutine = obj.StartCoroutine(typedCoroutine.InternalRoutine(coroutine));
		return typedCoroutine;
	}
}
