/*
 * Lazily supplies one persistent host object named -SingletonManager. It reuses a scene object
 * with that name if one exists and otherwise creates it.
 */
using UnityEngine;

public class SingletonManager 
{
	static private GameObject _gameObject = null;

	static public GameObject gameObject
	{
		get
		{
			if ( _gameObject == null )
			{
				_gameObject = GameObject.Find("-SingletonManager");
				if( _gameObject == null)
				{
					_gameObject = new GameObject("-SingletonManager");
				}

				Object.DontDestroyOnLoad( _gameObject );
			}
			return _gameObject;
		}
	}
}
