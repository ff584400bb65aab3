using UnityEngine;

/// <summary>
/// Base of the scene's single components. instance is the live T in the scene, so it doesn't rely on
/// an Awake that a subclass may hide with its own.
/// </summary>
public class Singletone<T> : MonoBehaviour where T : MonoBehaviour {
    public static T instance {
        get { return FindObjectOfType<T>(); }
    }
}
