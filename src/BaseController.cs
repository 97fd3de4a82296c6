/*
 * Base for the game's controllers. It provides a lazily found, cached MainController, null-checked
 * invoke helpers, Newtonsoft JSON serialization, and prefab instantiation from Resources.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public class BaseController : MonoBehaviour
{
    private static MainController _mainController;

    public static MainController MainController
    {
        get
        {
            // Unity's null check also treats a destroyed MainController as missing, so it is
            // searched for again. If none exists, every read searches again and returns null.
            if (_mainController == null)
            {
                _mainController = FindObjectOfType<MainController>();
            }
            return _mainController;
        }
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public void InvokeAction(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public void InvokeAction(Action<string> action, string value)
    {
        if (action != null)
        {
            action(value);
        }
    }

    public void InvokeAction(UnityEvent unityEvent)
    {
        if (unityEvent != null)
        {
            unityEvent.Invoke();
        }
    }

    public string SerializeObject(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public static GameObject InstantiatePrefab(string path)
    {
        return Instantiate(Resources.Load<GameObject>(path));
    }
}
