// Stand-in for the Boo scripting runtime's dynamic services (Boo.Lang.Runtime): coercion, truthiness,
// unboxing and the operators that Boo-generated code calls at run time.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            // A delegate is callable: it is wrapped as an ICallable that invokes it.
            if (toType == typeof(ICallable) && value is Delegate d) return new DelegateCallable(d);
            return Convert.ChangeType(value, toType);
        }

        // Boo truthiness: null, false, numeric zero and "" are false; an object with an implicit
        // bool conversion (a destroyed engine object) uses it; anything else is true.
        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            if (value is string s) return s.Length != 0;
            if (IsNumber(value)) return ((IConvertible)value).ToDouble(null) != 0;
            foreach (MethodInfo m in value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                if (m.Name == "op_Implicit" && m.ReturnType == typeof(bool) && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                    return (bool)m.Invoke(null, new[] { value });
            return true;
        }

        // Numbers compare by value across types (a JSON long equals an int); the rest use Equals.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null || rhs == null) return false;
            if (IsNumber(lhs) && IsNumber(rhs))
                return IsWhole(lhs) && IsWhole(rhs)
                    ? ((IConvertible)lhs).ToDecimal(null) == ((IConvertible)rhs).ToDecimal(null)
                    : ((IConvertible)lhs).ToDouble(null) == ((IConvertible)rhs).ToDouble(null);
            return lhs.Equals(rhs);
        }

        public static IEnumerable GetEnumerable(object value) { return (IEnumerable)value; }

        public static int NormalizeArrayIndex(Array array, int index) { return index < 0 ? index + array.Length : index; }

        // Unboxing takes any boxed number; whole-number targets truncate a fraction like a cast.
        public static int UnboxInt32(object value) { return Whole(value).ToInt32(null); }
        public static uint UnboxUInt32(object value) { return Whole(value).ToUInt32(null); }
        public static float UnboxSingle(object value) { return Number(value).ToSingle(null); }
        public static decimal UnboxDecimal(object value) { return Number(value).ToDecimal(null); }

        public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

        public static bool op_Member(object value, IList list)
        {
            foreach (object item in list) if (EqualityOperator(value, item)) return true;
            return false;
        }

        // Boo's "fmt" % (a, b): string.Format with the items as arguments.
        public static string op_Modulus(string format, IEnumerable args)
        {
            var items = new ArrayList();
            foreach (object a in args) items.Add(a);
            return string.Format(format, items.ToArray());
        }

        static bool IsNumber(object v) { return v is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal; }
        static bool IsWhole(object v) { return ((IConvertible)v).GetTypeCode() < TypeCode.Single; }

        static IConvertible Number(object v)
        {
            if (!IsNumber(v)) throw new InvalidCastException("Cannot unbox " + (v == null ? "null" : v.GetType().Name) + " as a number.");
            return (IConvertible)v;
        }

        static IConvertible Whole(object v)
        {
            IConvertible n = Number(v);
            return IsWhole(v) ? n : Math.Truncate(n.ToDecimal(null));
        }

        sealed class DelegateCallable : ICallable
        {
            readonly Delegate target;
            public DelegateCallable(Delegate target) { this.target = target; }
            public object Call(object[] args)
            {
                try { return target.DynamicInvoke(args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            }
        }
    }
}

namespace Boo.Lang.Runtime.DynamicDispatching
{
    // Only named by a using alias in the game code.
    public class ExtensionRegistry { }
}
