/*
 * Gives each subclass T one shared instance, kept in a static field that is separate for every
 * closed type. The first read of instance adds a T component to the SingletonManager object, and
 * each constructor run overwrites the stored reference.
 */
using UnityEngine;
using System.Collections;
using System;

public class Singleton<T> : MonoBehaviour where T : class
{
	protected static T _instance;

	public static T instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = SingletonManager.gameObject.AddComponent(typeof(T)) as T;
			}
			return _instance;
		}
	}

	static Singleton()
	{
	}

	// Call this to instantiate the singleton when needed or at game start.
	public static void Instantiate()
	{
		_instance = instance;
	}

	public Singleton()
	{
		_instance = this as T;
	}

	public void ExecuteAfterCoroutine( IEnumerator coroutine, Action action )
	{
		StartCoroutine( ExecuteAfterCoroutineActual( coroutine, action ) );
	}

	public IEnumerator ExecuteAfterCoroutineActual( IEnumerator coroutine, Action action )
	{
		// Yielding the nested coroutine suspends here until it completes, so action runs only
		// afterwards.
		yield return StartCoroutine( coroutine );
		action();
	}
}
