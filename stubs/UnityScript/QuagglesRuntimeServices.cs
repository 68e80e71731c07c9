// Stand-in for the decompiler helper library's Quaggles.UnityScript.RuntimeServices: equality and
// coercion as in the Boo runtime, and FunctionReference, a callable made from a delegate.
using System;
using System.Globalization;
using System.Reflection;

namespace Quaggles.UnityScript
{
    public static class RuntimeServices
    {
        public static bool EqualityOperator(object lhs, object rhs) => Boo.Lang.Runtime.RuntimeServices.EqualityOperator(lhs, rhs);

        public static object Coerce(object value, Type toType) => Boo.Lang.Runtime.RuntimeServices.Coerce(value, toType);

        /// <summary>A callable over a delegate; equal to another made from the same method and target.</summary>
        public class FunctionReference : Boo.Lang.ICallable
        {
            private readonly Delegate function;

            public FunctionReference(Delegate function)
            {
                this.function = function;
            }

            // Extra arguments are dropped, missing ones and ones of another type become the default.
            public object Call(object[] args)
            {
                ParameterInfo[] parameters = function.Method.GetParameters();
                object[] fitted = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    object arg = args != null && i < args.Length ? args[i] : null;
                    if (arg != null && !type.IsInstanceOfType(arg))
                        arg = arg is IConvertible && type.IsPrimitive ? Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) : null;
                    fitted[i] = arg == null && type.IsValueType ? Activator.CreateInstance(type) : arg;
                }
                try
                {
                    return function.DynamicInvoke(fitted);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }

            public override bool Equals(object obj)
            {
                return obj is FunctionReference other && function.Method == other.function.Method && Equals(function.Target, other.function.Target);
            }

            public override int GetHashCode() => function.Method.GetHashCode();
        }
    }
}
