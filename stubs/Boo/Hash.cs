// Stand-in for the Boo language runtime (Boo.Lang): Boo's hash literal type, a plain Hashtable.
using System;
using System.Collections;

namespace Boo.Lang
{
    [Serializable]
    public class Hash : Hashtable
    {
    }
}
