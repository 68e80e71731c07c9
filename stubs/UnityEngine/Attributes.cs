// Stand-in for the engine's script attributes (markers only).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    // The game spells [HideInInspectorAttribute]; attribute lookup then asks for this name.
    public class HideInInspectorAttributeAttribute : Attribute
    {
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
