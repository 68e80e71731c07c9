// Stand-in for the Boo language runtime (Boo.Lang.Runtime.RuntimeServices): the helpers the Boo
// compiler emits for dynamic equality, coercion, unboxing and string concatenation. Values often come
// straight from SQLite rows (long, double, string, bool, DBNull), so conversions go through IConvertible.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    /// <summary>
    /// Implements the dynamic operations that compiled Boo code calls at run time: equality,
    /// coercion, unboxing, truth tests, enumeration and string concatenation. DBNull is treated as
    /// null throughout, so equality treats it as null, Coerce and ObjectToString give null, ToBool
    /// gives false, and the Unbox helpers give the target type's default. Numbers of different
    /// types compare by their double values. Coerce first tries an op_Implicit or op_Explicit found
    /// on the value's type, then on the target type, before Convert.ChangeType with the invariant
    /// culture; a value that no step converts comes back unchanged.
    /// </summary>
    public static class RuntimeServices
    {
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is DBNull) lhs = null;
            if (rhs is DBNull) rhs = null;
            if (ReferenceEquals(lhs, rhs)) return true;
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            if (IsNumber(lhs) && IsNumber(rhs))
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            return lhs.Equals(rhs);
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || value is DBNull) return null;
            if (toType.IsInstanceOfType(value)) return value;
            MethodInfo conversion = FindConversion(value.GetType(), value.GetType(), toType) ?? FindConversion(toType, value.GetType(), toType);
            if (conversion != null) return conversion.Invoke(null, new[] { value });
            if (value is IConvertible && (toType.IsPrimitive || toType == typeof(string) || toType == typeof(decimal)))
                return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            return value;
        }

        public static int UnboxInt32(object value) => (int)Unbox(value, typeof(int));

        public static double UnboxDouble(object value) => (double)Unbox(value, typeof(double));

        public static float UnboxSingle(object value) => (float)Unbox(value, typeof(float));

        public static bool UnboxBoolean(object value)
        {
            if (value is string text && text.Length > 0 && char.IsDigit(text[0]))
                return double.Parse(text, CultureInfo.InvariantCulture) != 0;
            return (bool)Unbox(value, typeof(bool));
        }

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;

        public static string op_Addition(string lhs, object rhs) => lhs + rhs;

        public static string op_Addition(object lhs, string rhs) => lhs + rhs;

        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return string.Concat(lhs, rhs);
            Type[] types = { lhs.GetType(), rhs.GetType() };
            MethodInfo method = lhs.GetType().GetMethod(operatorName, BindingFlags.Public | BindingFlags.Static, null, types, null)
                ?? rhs.GetType().GetMethod(operatorName, BindingFlags.Public | BindingFlags.Static, null, types, null);
            if (method == null) throw new MissingMethodException(lhs.GetType().FullName, operatorName);
            return method.Invoke(null, new[] { lhs, rhs });
        }

        public static bool ToBool(object value)
        {
            if (value == null || value is DBNull) return false;
            if (value is bool flag) return flag;
            if (value is string text) return text.Length > 0;
            if (IsNumber(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            return true;
        }

        public static IEnumerator GetEnumerator(object value)
        {
            return value as IEnumerator ?? ((IEnumerable)value).GetEnumerator();
        }

        public static string ObjectToString(object value)
        {
            if (value == null || value is DBNull) return null;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Unbox(object value, Type toType)
        {
            if (value == null || value is DBNull) return Activator.CreateInstance(toType);
            if (value.GetType() == toType) return value;
            return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
        }

        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private static MethodInfo FindConversion(Type declaringType, Type fromType, Type toType)
        {
            foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && method.ReturnType == toType
                    && method.GetParameters()[0].ParameterType.IsAssignableFrom(fromType))
                    return method;
            }
            return null;
        }
    }
}
