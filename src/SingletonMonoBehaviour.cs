using UnityEngine;

/// <summary>
/// Gives T a static Instance, found lazily in the scene. It declares no Awake, so subclasses may
/// have their own.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// Stays null, with a warning, if the scene has none.
			if(!instance)
				instance = FindObjectOfType<T>();
			if(!instance)
				Debug.LogWarning("An object with component of type <" + typeof(T).Name + "> does not exist in the scene!");

			return instance;
		}
	}
}
