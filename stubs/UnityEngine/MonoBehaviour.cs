// Stand-in for the engine's UnityEngine.MonoBehaviour: script base with coroutines and Invoke.
// Lifecycle methods (Awake, Start, Update, ...) are declared by the game classes and found by reflection.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Forwards each coroutine and Invoke call to EngineLoop, stopping coroutines by a filter on
    /// the handle, or on the owner with its enumerator or method name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.startCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return EngineLoop.startCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return EngineLoop.startCoroutine(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.stopCoroutines(c => c == routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.stopCoroutines(c => c.owner == this && c.routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.stopCoroutines(c => c.owner == this && c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.stopCoroutines(c => c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invoke(this, methodName, time);
        }
    }
}
