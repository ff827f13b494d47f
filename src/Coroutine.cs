/*
 * Runs a wrapped enumerator step by step and passes on its yields until one whose exact type is T
 * appears; that value becomes Result. An exception thrown by a step is stored and rethrown when
 * Result is read.
 */
using UnityEngine;
using System.Collections;

public class Coroutine<T> {
	private T returnValue;
	private System.Exception exception;
	public Coroutine coroutine;
	
	public T Result {
		get {
			if(exception != null) throw exception;
			return returnValue;
		}
	}
	
	public IEnumerator InternalRoutine(IEnumerator coroutine) {
		while(true) {
			try {
				if(!coroutine.MoveNext()) break;
			} catch(System.Exception e) {
				this.exception = e;
				break;
			}
			
			object yielded = coroutine.Current;
			if(yielded != null && yielded.GetType() == typeof(T)) {
				returnValue = (T)yielded;
				yield break;
			} else {
				yield return coroutine.Current;
			}
		}
	}
}
