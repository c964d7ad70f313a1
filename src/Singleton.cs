/*
 * Instance returns the cached T; failing that, the first T found in loaded scenes; failing that, a
 * fresh T on a new DontDestroyOnLoad GameObject named after T.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null)
			{
				GameObject gameObject = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(gameObject);
				_instance = gameObject.AddComponent<T>();
			}
			return _instance;
		}
	}
}
