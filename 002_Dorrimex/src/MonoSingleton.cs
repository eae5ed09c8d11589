/*
 * Base class for components that exist once. Ins is the instance that woke first; before any
 * Awake it looks for one in the loaded objects, and it is null when there is none, so callers
 * that run during teardown check it.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _ins;

    public static T Ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<T>();
            }
            return _ins;
        }
    }

    protected virtual void Awake()
    {
        if (_ins == null)
        {
            _ins = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_ins == this)
        {
            _ins = null;
        }
    }
}
