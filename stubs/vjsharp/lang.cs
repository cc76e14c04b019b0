// Stands in for com.ms.vjsharp.lang of the J# runtime: java.lang.String methods on System.String
// (StringImpl), java.lang.Object methods on System.Object (ObjectImpl), .NET exceptions seen as
// Throwable (ThrowableWrapper); and the global cast helper the J# compiler emitted.
using java.lang;

namespace com.ms.vjsharp.lang
{
    public sealed class StringImpl
    {
        private StringImpl() { }
        private static string self(string s) { if (s == null) throw new NullPointerException(); return s; }
        public static bool equals(string s, object o) { return self(s).Equals(o as string, global::System.StringComparison.Ordinal); }
        public static int length(string s) { return self(s).Length; }
        public static int indexOf(string s, string str) { return self(s).IndexOf(self(str), global::System.StringComparison.Ordinal); }
        public static int indexOf(string s, char c) { return self(s).IndexOf(c); }
        public static bool endsWith(string s, string suffix) { return self(s).EndsWith(self(suffix), global::System.StringComparison.Ordinal); }
        public static string replace(string s, char oldChar, char newChar) { return self(s).Replace(oldChar, newChar); }
        public static string toString(string s) { return self(s); }
        public static string substring(string s, int begin) { return substring(s, begin, self(s).Length); }
        public static string substring(string s, int begin, int end)
        {
            if (begin < 0 || end > self(s).Length || begin > end)
                throw new StringIndexOutOfBoundsException("begin " + begin + ", end " + end + ", length " + s.Length);
            return s.Substring(begin, end - begin);
        }
        // new String(byte[]): the bytes decoded with the default charset (UTF-8).
        public static string createString(sbyte[] bytes)
        {
            if (bytes == null) throw new NullPointerException();
            return global::System.Text.Encoding.UTF8.GetString((byte[])(global::System.Array)bytes);
        }
    }

    public sealed class ObjectImpl
    {
        private ObjectImpl() { }
        // Object.clone(): no class here implements Cloneable, so Java refuses as it would.
        public static object clone(object o)
        {
            throw new CloneNotSupportedException(javaClassName(getClass(o)));
        }
        public static global::System.Type getClass(object o) { if (o == null) throw new NullPointerException(); return o.GetType(); }
        // Object.toString() as Java writes it: class name, '@', hash code in hex.
        public static string jloToString(object o) { return javaClassName(o.GetType()) + "@" + ((uint)o.GetHashCode()).ToString("x"); }
        internal static string javaClassName(global::System.Type t) { return t.FullName.Replace('+', '$'); }
    }

    // A .NET exception seen as a Throwable: its message and its .NET class name.
    public class ThrowableWrapper : Throwable
    {
        private readonly global::System.Exception _wrapped;
        private ThrowableWrapper(global::System.Exception e) : base(e.Message, e) { _wrapped = e; }
        public static Throwable wrapThrowable(global::System.Exception e)
        {
            if (e == null) return null;
            return e as Throwable ?? new ThrowableWrapper(e);
        }
        public override string toString() { return _wrapped.GetType().FullName + ": " + _wrapped.Message; }
    }
}

// The cast to String that the J# compiler emitted: null stays null, a non-string raises ClassCastException.
public sealed class CastHelper
{
    private CastHelper() { }
    public static string genCastToString(object o)
    {
        if (o == null || o is string) return (string)o;
        throw new ClassCastException(com.ms.vjsharp.lang.ObjectImpl.jloToString(o) + " cannot be cast to java.lang.String");
    }
}
