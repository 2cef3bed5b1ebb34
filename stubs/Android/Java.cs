// Stand-in for the Java runtime types (Java.Lang, Java.Util, Java.Security) and Android.Runtime, as the app calls them.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public static class Extensions
    {
        /// <summary>
        /// This is a plain C# cast, which throws InvalidCastException on a mismatch. There is no
        /// Java-side type check and no new wrapper object, as there is on the device.
        /// </summary>
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }
}

namespace Java.Lang
{
    public interface ICharSequence
    {
        string ToString();
    }

    public class Object : IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public Class Class => new Class(GetType());

        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).Value;
        public static explicit operator bool(Object value) => ((Boolean)value).Value;
    }

    /// <summary>A boxed Java value; equal by value, as in Java.</summary>
    public abstract class Boxed<T> : Object
    {
        public T Value { get; }
        protected Boxed(T value) => Value = value;
        public override bool Equals(object obj) => obj is Boxed<T> other && Equals(other.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
        public override string ToString() => Value?.ToString();
    }

    public sealed class String : Boxed<string>, ICharSequence
    {
        public String(string value) : base(value) { }
    }

    public abstract class Number : Object
    {
        public abstract int IntValue();
    }

    public sealed class Integer : Number
    {
        public Integer(int value) => Value = value;
        public int Value { get; }
        public override int IntValue() => Value;
        public static Integer ValueOf(int i) => new Integer(i);
        public override bool Equals(object obj) => obj is Integer other && other.Value == Value;
        public override int GetHashCode() => Value;
        public override string ToString() => Value.ToString();
    }

    public sealed class Float : Boxed<float> { public Float(float value) : base(value) { } }

    public sealed class Boolean : Boxed<bool>
    {
        public Boolean(bool value) : base(value) { }
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);
        public static Class Type => new Class(typeof(bool));
        public static implicit operator bool(Boolean value) => value.Value;
    }

    public static class Math
    {
        public static long Round(double value) => (long)System.Math.Floor(value + 0.5);
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    /// <summary>Java reflection over the stand-in's own classes (fields by name, methods by Java name).</summary>
    public sealed class Class : Object
    {
        internal readonly System.Type Type;
        internal Class(System.Type type) => Type = type;

        public Reflect.Field GetDeclaredField(string name)
        {
            for (var t = Type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null) return new Reflect.Field(field);
            }
            // Unlike Java's getDeclaredField, which looks only in the class itself, this stub
            // walks up the base types, so it also finds inherited fields.
            throw new NoSuchFieldException(name);
        }

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            // Unlike Java's getDeclaredMethod, which matches the exact name among the class's own
            // methods, this stub matches the name ignoring case and also finds inherited public
            // methods.
            var method = Type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                                     && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes.Select(p => p.Type)));
            return method != null ? new Reflect.Method(method) : throw new NoSuchMethodException(name);
        }
    }

    public class NoSuchFieldException : Exception { public NoSuchFieldException(string name) : base(name) { } }
    public class NoSuchMethodException : Exception { public NoSuchMethodException(string name) : base(name) { } }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Object
    {
        private readonly FieldInfo _field;
        internal Field(FieldInfo field) => _field = field;
        /// <summary>
        /// The flag is stored but never read, so Get reads private fields whether or not it was
        /// set. Java throws IllegalAccessException for an inaccessible field.
        /// </summary>
        public bool Accessible { get; set; }
        public Object Get(Object obj) => (Object)_field.GetValue(obj);
    }

    public sealed class Method : Object
    {
        private readonly MethodInfo _method;
        internal Method(MethodInfo method) => _method = method;
        public Object Invoke(Object obj, params Object[] args) =>
            (Object)_method.Invoke(obj, args.Select((a, i) => a is Boolean b ? (object)b.Value : a).ToArray());
    }
}

namespace Java.Util
{
    public sealed class Locale : Lang.Object
    {
        private readonly System.Globalization.CultureInfo _culture;
        private Locale(System.Globalization.CultureInfo culture) => _culture = culture;
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);
        public string Language => _culture.TwoLetterISOLanguageName;
        public string Country => _culture.Name.Contains('-') ? _culture.Name.Substring(_culture.Name.IndexOf('-') + 1) : "";
        public string ToLanguageTag() => string.IsNullOrEmpty(_culture.Name) ? "und" : _culture.Name;
    }
}

namespace Java.Security
{
    /// <summary>Collects the bytes of a cache key.</summary>
    public sealed class MessageDigest : Lang.Object
    {
        private readonly System.IO.MemoryStream _input = new System.IO.MemoryStream();
        internal MessageDigest() { }
        /// <summary>
        /// Bytes are only appended to a stream. Unlike Java's MessageDigest, no hash is computed
        /// here.
        /// </summary>
        public void Update(byte[] input) => _input.Write(input, 0, input.Length);
    }
}
