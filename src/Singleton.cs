using UnityEngine;

/// <summary>
/// Instance is the scene's one T, found on first use and found again once it was destroyed, so a
/// new scene's instance is found after a scene load. It is null when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
