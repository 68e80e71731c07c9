// Stand-in for the UnityScript runtime (UnityScript.Lang.Array): UnityScript's growable, untyped array.
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : ArrayList
    {
        public Array()
        {
        }

        public Array(ICollection items) : base(items)
        {
        }

        public int length => Count;

        public static implicit operator Array(System.Array items) => new Array(items);
    }
}
