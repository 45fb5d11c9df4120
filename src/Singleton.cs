/*
 * Generic singleton base that publishes one instance of T through a static property during Awake.
 * Later instances destroy their own GameObject, and the static reference is cleared when the
 * application quits.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T singleInstance { get; private set; }

    protected virtual void Awake()
    {
        SetSingleInstance();
    }

    private void OnApplicationQuit()
    {
        Singleton<T>.singleInstance = null;
    }

    private void SetSingleInstance()
    {
        // Any instance that wakes after one is registered destroys its whole GameObject, along
        // with the other components on it.
        if (Singleton<T>.singleInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        var instances = FindObjectsOfType<T>();
        switch (instances.Length)
        {
            case 0:
                // With no T in the scene, a new GameObject named after T gets the component. That
                // component's own Awake is then left to register itself.
                var gameObject = new GameObject();
                gameObject.name = typeof(T).Name;
                gameObject.AddComponent<T>();
                break;
            case 1:
                Singleton<T>.singleInstance = instances[0];
                break;
            default:
                // When several T exist, the one running this Awake registers itself and none of
                // the others are destroyed here.
                Singleton<T>.singleInstance = this as T;
                break;
        }
    }
}
