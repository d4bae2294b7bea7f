using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;
	private static bool applicationIsQuitting;

	public static T Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				return null;
			}
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	// Cleared here rather than in Awake: derived classes (GameSettings, CrossController) hide Awake,
	// and a world built again after a quit must get its instances.
	protected Singleton()
	{
		applicationIsQuitting = false;
	}

	private void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}
}
