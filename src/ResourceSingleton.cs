using UnityEngine;

/// <summary>
/// A manager that exists once per run. The first use of Instance creates it on a new game object
/// named after the type.
/// </summary>
public class ResourceSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}

			return instance;
		}
	}
}
