using System;
using UnityEngine;

/// <summary>
/// Objects the tests build as a scene's inspector and the game's callers would hand them.
/// </summary>
static class TestObjects
{
    public static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // A signal with the listener on it, as the services take their callers' signals.
    public static Signal1 on<T>(Action<T> listener)
    {
        var signal = new Signal1(typeof(T));
        signal.add(listener);
        return signal;
    }
}
