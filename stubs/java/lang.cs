// Stands in for the java.lang package of the Java runtime (J#): numbers, StringBuffer, Math,
// System (out, err, arraycopy, ...) and the exception classes, behaving as Java does.
// java.lang.String and java.lang.Object are System.String and System.Object (see com.ms.vjsharp.lang).
using Globalization = System.Globalization;

namespace java.lang
{
    public sealed class System
    {
        private System() { }
        /// <summary>
        /// Java declares out and err final, so they change only through setOut and setErr; here
        /// they are plain static fields that any code can assign.
        /// </summary>
        public static java.io.PrintStream @out = new java.io.PrintStream(new java.io.ConsoleOutputStream(false), true);
        public static java.io.PrintStream err = new java.io.PrintStream(new java.io.ConsoleOutputStream(true), true);

        public static void arraycopy(object src, int srcPos, object dest, int destPos, int length)
        {
            if (src == null || dest == null) throw new NullPointerException();
            global::System.Array s = src as global::System.Array, d = dest as global::System.Array;
            if (s == null || d == null) throw new ArrayStoreException();
            if (length < 0 || srcPos < 0 || destPos < 0 || srcPos + length > s.Length || destPos + length > d.Length)
                throw new ArrayIndexOutOfBoundsException("arraycopy: last source index " + (srcPos + length) + " out of bounds for length " + s.Length);
            // If the elements don't fit the destination's element type, Array.Copy throws a .NET
            // exception rather than Java's ArrayStoreException.
            global::System.Array.Copy(s, srcPos, d, destPos, length);
        }

        public static void gc() { global::System.GC.Collect(); }
    }

    public sealed class Math
    {
        private Math() { }
        public static int min(int a, int b) { return a < b ? a : b; }
    }

    // The boxed numbers: their value and Java's text for it (Integer: equality by value).
    public sealed class Integer
    {
        private readonly int _v;
        public Integer(int v) { _v = v; }
        public short shortValue() { return (short)_v; }
        public override string ToString() { return toString(_v); }
        public override bool Equals(object o) { return o is Integer i && i._v == _v; }
        public override int GetHashCode() { return _v; }
        public static string toString(int v) { return v.ToString(Globalization.CultureInfo.InvariantCulture); }
        public static Integer valueOf(string s) { return new Integer(parseInt(s)); }

        // Java integer parsing: optional sign then decimal digits only, no blanks; else NumberFormatException.
        public static int parseInt(string s)
        {
            if (s == null) throw new NumberFormatException("null");
            int i = s.Length > 0 && (s[0] == '-' || s[0] == '+') ? 1 : 0;
            bool ok = s.Length > i;
            // Only ASCII digits pass, while Java's parseInt also accepts other Unicode decimal
            // digits through Character.digit.
            for (int j = i; j < s.Length; j++) if (s[j] < '0' || s[j] > '9') ok = false;
            int r;
            if (!ok || !int.TryParse(s, Globalization.NumberStyles.AllowLeadingSign, Globalization.CultureInfo.InvariantCulture, out r))
                throw new NumberFormatException("For input string: \"" + s + "\"");
            return r;
        }
    }

    public sealed class Long
    {
        private readonly long _v;
        public Long(long v) { _v = v; }
        public override string ToString() { return toString(_v); }
        public static string toString(long v) { return v.ToString(Globalization.CultureInfo.InvariantCulture); }
    }

    public sealed class Short
    {
        private readonly short _v;
        public Short(short v) { _v = v; }
        public override string ToString() { return Integer.toString(_v); }
    }

    public sealed class Float
    {
        private readonly float _v;
        public Float(float v) { _v = v; }
        public override string ToString() { return Double.format(_v, _v.ToString("R", Globalization.CultureInfo.InvariantCulture)); }
    }

    public sealed class Double
    {
        private readonly double _v;
        public Double(double v) { _v = v; }
        public override string ToString() { return format(_v, _v.ToString("R", Globalization.CultureInfo.InvariantCulture)); }

        // Java prints 1.0, 0.001, 1.0E7, 1.0E-4: plain between 10^-3 and 10^7, else computerized notation.
        internal static string format(double v, string shortest)
        {
            if (double.IsNaN(v)) return "NaN";
            if (double.IsInfinity(v)) return v > 0 ? "Infinity" : "-Infinity";
            if (v == 0) return (1 / v < 0) ? "-0.0" : "0.0";
            double a = global::System.Math.Abs(v);
            string sign = v < 0 ? "-" : "";
            string digits; int exp;
            string m = shortest.TrimStart('-');
            int e = m.IndexOfAny(new[] { 'E', 'e' });
            int extra = 0;
            if (e >= 0) { extra = int.Parse(m.Substring(e + 1), Globalization.CultureInfo.InvariantCulture); m = m.Substring(0, e); }
            int dot = m.IndexOf('.');
            string ip = dot < 0 ? m : m.Substring(0, dot), fp = dot < 0 ? "" : m.Substring(dot + 1);
            digits = (ip + fp).TrimStart('0');
            int lead = (ip + fp).Length - digits.Length;
            exp = ip.Length - lead - 1 + extra;   // decimal exponent of the first significant digit
            digits = digits.TrimEnd('0'); if (digits.Length == 0) digits = "0";
            if (a >= 1e-3 && a < 1e7)
            {
                string s;
                if (exp >= 0) s = (digits.Length > exp + 1) ? digits.Substring(0, exp + 1) + "." + digits.Substring(exp + 1) : digits.PadRight(exp + 1, '0') + ".0";
                else s = "0." + new string('0', -exp - 1) + digits;
                return sign + s;
            }
            return sign + digits.Substring(0, 1) + "." + (digits.Length > 1 ? digits.Substring(1) : "0") + "E" + exp;
        }
    }

    public sealed class Boolean
    {
        private readonly bool _v;
        public Boolean(bool v) { _v = v; }
        public override string ToString() { return _v ? "true" : "false"; }
    }

    public sealed class StringBuffer
    {
        private readonly global::System.Text.StringBuilder _b;
        public StringBuffer() { _b = new global::System.Text.StringBuilder(); }
        public StringBuffer(string s) { if (s == null) throw new NullPointerException(); _b = new global::System.Text.StringBuilder(s); }
        public StringBuffer append(string s) { _b.Append(s ?? "null"); return this; }
        public StringBuffer append(char c) { _b.Append(c); return this; }
        public int length() { return _b.Length; }
        /// <summary>
        /// A negative length gives .NET's ArgumentOutOfRangeException where Java throws
        /// StringIndexOutOfBoundsException. Unlike Java's StringBuffer, none of these methods is
        /// synchronized.
        /// </summary>
        public void setLength(int n) { _b.Length = n; }
        public void getChars(int srcBegin, int srcEnd, char[] dst, int dstBegin)
        {
            if (srcBegin < 0 || srcBegin > srcEnd || srcEnd > _b.Length) throw new StringIndexOutOfBoundsException("start " + srcBegin + ", end " + srcEnd + ", length " + _b.Length);
            // A null dst or a destination range past its end fails inside StringBuilder.CopyTo
            // with .NET exceptions, not Java's NullPointerException or IndexOutOfBoundsException.
            _b.CopyTo(srcBegin, dst, dstBegin, srcEnd - srcBegin);
        }
        public override string ToString() { return _b.ToString(); }
    }

    // Throwable derives from System.Exception so that C# catch clauses work; getMessage is null when none was given.
    public class Throwable : global::System.Exception
    {
        private readonly string _message;
        public Throwable() { }
        public Throwable(string message) : base(message) { _message = message; }
        public Throwable(string message, global::System.Exception cause) : base(message, cause) { _message = message; }
        public virtual string getMessage() { return _message; }
        public virtual string toString()
        {
            string m = getMessage();
            return com.ms.vjsharp.lang.ObjectImpl.javaClassName(GetType()) + (m != null ? ": " + m : "");
        }
        public override string ToString() { return toString(); }
        public virtual void printStackTrace() { printStackTrace(System.err); }
        public virtual void printStackTrace(java.io.PrintStream s) { s.println(stackText()); }
        public virtual void printStackTrace(java.io.PrintWriter s) { s.println(stackText()); }
        private string stackText()
        {
            var b = new global::System.Text.StringBuilder(toString());
            // .NET fills StackTrace only when the exception is thrown, so one printed before being
            // thrown shows just its toString line, whereas Java records the trace at construction.
            // The frames are .NET's, and a cause gets only its toString line, not its own trace as
            // in Java.
            if (StackTrace != null)
                foreach (string line in StackTrace.Split('\n'))
                    if (line.Trim().Length > 0) b.Append("\n\tat ").Append(line.Trim().StartsWith("at ") ? line.Trim().Substring(3) : line.Trim());
            if (InnerException != null) b.Append("\nCaused by: ").Append(com.ms.vjsharp.lang.ThrowableWrapper.wrapThrowable(InnerException).toString());
            return b.ToString();
        }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class NegativeArraySizeException : RuntimeException
    {
        public NegativeArraySizeException() { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message) { }
    }

    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message) : base(message) { }
    }

    public class ArrayStoreException : RuntimeException { }

    public class ArrayIndexOutOfBoundsException : RuntimeException
    {
        public ArrayIndexOutOfBoundsException(string message) : base(message) { }
    }

    public class CloneNotSupportedException : Exception
    {
        public CloneNotSupportedException(string message) : base(message) { }
    }

    public class StringIndexOutOfBoundsException : RuntimeException
    {
        public StringIndexOutOfBoundsException(string message) : base(message) { }
    }
}
