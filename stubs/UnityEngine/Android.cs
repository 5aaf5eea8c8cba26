// Stand-in for Unity's Java bridge, AndroidJavaClass and AndroidJavaObject (engine not rebuilt): a Java class
// name leads to the C# class of the Stubs assembly marked [JavaClass("that.name")]; calls go by method name and
// argument count through reflection; a missing class or method throws AndroidJavaException, as a Java exception
// reaching Unity does.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // Names the Java class that a stand-in class of the Java side plays.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class JavaClassAttribute : Attribute
    {
        public string Name { get; }
        public JavaClassAttribute(string name) { Name = name; }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        internal Type javaType;
        internal object instance;

        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            javaType = instance.GetType();
        }
        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { Run(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Run(methodName, args, false)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Run(methodName, args, true)); }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            var f = javaType.GetField(fieldName, flags);
            if (f != null) return Convert<T>(f.GetValue(null));
            var p = javaType.GetProperty(fieldName, flags);
            if (p != null) return Convert<T>(Unwrap(() => p.GetValue(null)));
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + JavaName(javaType));
        }

        object Run(string methodName, object[] args, bool isStatic)
        {
            args = args ?? new object[0];
            var plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++) plain[i] = args[i] is AndroidJavaObject o ? o.instance : args[i];
            if (!isStatic && instance == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no non-static method with name='" + methodName + "' on a class object " + JavaName(javaType));
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (var m in javaType.GetMethods(flags))
            {
                if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                var ps = m.GetParameters();
                if (ps.Length != plain.Length) continue;
                var callArgs = Fit(ps, plain);
                if (callArgs == null) continue;
                return Unwrap(() => m.Invoke(isStatic ? null : instance, callArgs));
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method with name='" + methodName + "' and " + plain.Length + " argument(s) in class " + JavaName(javaType));
        }

        static object[] Fit(ParameterInfo[] ps, object[] args)
        {
            var result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                var pt = ps[i].ParameterType;
                var a = args[i];
                if (a == null) { if (pt.IsValueType) return null; continue; }
                if (pt.IsInstanceOfType(a)) { result[i] = a; continue; }
                // An argument of another primitive type or a string is converted when it can be,
                // so an int reaches a long parameter; Unity chooses the Java signature from the
                // argument types and would find no such method.
                if (a is IConvertible && (pt.IsPrimitive || pt == typeof(string)))
                {
                    try { result[i] = System.Convert.ChangeType(a, pt); continue; } catch (Exception) { }
                }
                return null;
            }
            return result;
        }

        static object Unwrap(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static T Convert<T>(object value)
        {
            var t = typeof(T);
            if (typeof(AndroidJavaObject).IsAssignableFrom(t))
            {
                if (value == null || value is AndroidJavaObject) return (T)value;
                return (T)(object)new AndroidJavaObject(value);
            }
            if (value == null) return default(T);
            if (value is T v) return v;
            if (value is IConvertible && (t.IsPrimitive || t == typeof(string)))
                return (T)System.Convert.ChangeType(value, t);
            return (T)value;
        }

        static string JavaName(Type t)
        {
            var a = t.GetCustomAttribute<JavaClassAttribute>();
            return a == null ? t.FullName : a.Name;
        }

        internal static Type FindClass(string name)
        {
            string wanted = (name ?? "").Replace('/', '.');
            foreach (var t in typeof(AndroidJavaObject).Assembly.GetTypes())
                foreach (var a in t.GetCustomAttributes<JavaClassAttribute>(false))
                    if (a.Name.Replace('/', '.') == wanted) return t;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + wanted);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { javaType = FindClass(className); }
    }
}
