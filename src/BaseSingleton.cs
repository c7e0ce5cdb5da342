using UnityEngine;

/// <summary>
/// Base of the MonoBehaviour singletons. Instance is the one in the scene, or else a new one on its
/// own object that is kept across scene loads.
/// </summary>
public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance = null;

	public static T Instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = FindObjectOfType( typeof( T ) ) as T;
			}

			if( s_Instance == null )
			{
				GameObject go = new GameObject( typeof( T ).Name );
				s_Instance = go.AddComponent<T>();
				DontDestroyOnLoad( go );
			}

			return s_Instance;
		}
	}
}
