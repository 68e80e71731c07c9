using UnityEngine;

/// <summary>
/// An empty script that the plain classes add to a GameObject of their own to run their coroutines on,
/// as the engine adds no bare MonoBehaviour.
/// </summary>
public class CoroutineHost : MonoBehaviour
{
}
