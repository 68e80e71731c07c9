// Stand-in for the Boo language runtime (Boo.Lang): the marker attribute Boo puts on duck-typed members.
using System;

namespace Boo.Lang
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DuckTypedAttribute : Attribute
    {
    }
}
