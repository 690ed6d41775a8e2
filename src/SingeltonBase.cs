using UnityEngine;

/// <summary>
/// Instance is the scene's T, or else a new object holding one. It is kept across scene loads.
/// </summary>
public class SingeltonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<T>();
                if (!instance)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
