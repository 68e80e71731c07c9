// Stand-in for the UnityScript runtime (UnityScript.Lang.UnityRuntimeServices): the helpers the
// UnityScript compiler emits for loops over untyped collections and for typeof on values.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static IEnumerator EmptyEnumerator => System.Array.Empty<object>().GetEnumerator();

        public static IEnumerator GetEnumerator(object value)
        {
            return value as IEnumerator ?? ((IEnumerable)value).GetEnumerator();
        }

        // Writes the loop variable back into the collection; the loops that call it never change
        // the element, so there is nothing to write.
        public static void Update(IEnumerator enumerator, object newValue)
        {
        }

        public static Type GetTypeOf(object value) => value == null ? typeof(object) : value.GetType();
    }
}
