// Stands in for the java.io package of the Java runtime: File and FilenameFilter, byte streams
// (InputStream, OutputStream, FileInputStream, ByteArrayOutputStream, PrintStream), character writers
// (Writer, FileWriter, PrintWriter) and IOException, behaving as Java does. Text is UTF-8.
using java.lang;
using IO = System.IO;

namespace java.io
{
    public class IOException : java.lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public interface FilenameFilter
    {
        bool accept(File dir, string name);
    }

    public class File
    {
        public static readonly char separatorChar = IO.Path.DirectorySeparatorChar;
        public static readonly string separator = separatorChar.ToString();
        public static readonly char pathSeparatorChar = IO.Path.PathSeparator;
        public static readonly string pathSeparator = pathSeparatorChar.ToString();

        private readonly string _path;
        public File(string pathname) { if (pathname == null) throw new NullPointerException(); _path = normalize(pathname); }
        public File(File parent, string child)
        {
            if (child == null) throw new NullPointerException();
            if (parent == null) _path = normalize(child);
            else if (parent._path.Length == 0) _path = normalize(separator + child);
            else _path = normalize(parent._path + separator + child);
        }
        // Java drops doubled and trailing separators.
        private static string normalize(string p)
        {
            if (separatorChar != '/') p = p.Replace('/', separatorChar);
            var b = new System.Text.StringBuilder();
            foreach (char c in p) if (c != separatorChar || b.Length == 0 || b[b.Length - 1] != separatorChar) b.Append(c);
            if (b.Length > 1 && b[b.Length - 1] == separatorChar) b.Length--;
            return b.ToString();
        }
        public virtual string getPath() { return _path; }
        public virtual string getName() { int i = _path.LastIndexOf(separatorChar); return _path.Substring(i + 1); }
        public virtual string getParent()
        {
            int i = _path.LastIndexOf(separatorChar);
            if (i < 0) return null;
            if (i == 0) return _path.Length > 1 ? separator : null;
            return _path.Substring(0, i);
        }
        private string full() { return _path.Length == 0 ? "" : IO.Path.GetFullPath(_path); }
        public virtual bool exists() { return _path.Length > 0 && (IO.File.Exists(full()) || IO.Directory.Exists(full())); }
        public virtual bool isDirectory() { return _path.Length > 0 && IO.Directory.Exists(full()); }
        // Names of the entries of a directory (sorted), or null when this is not a directory.
        public virtual string[] list()
        {
            if (!isDirectory()) return null;
            try
            {
                var names = new System.Collections.Generic.List<string>();
                foreach (string e in IO.Directory.EnumerateFileSystemEntries(full())) names.Add(IO.Path.GetFileName(e));
                names.Sort(System.StringComparer.Ordinal);
                return names.ToArray();
            }
            catch (System.Exception) { return null; }
        }
        public virtual string[] list(FilenameFilter filter)
        {
            string[] all = list();
            if (all == null || filter == null) return all;
            var kept = new System.Collections.Generic.List<string>();
            foreach (string n in all) if (filter.accept(this, n)) kept.Add(n);
            return kept.ToArray();
        }
        public virtual bool mkdir()
        {
            if (exists() || getParent() != null && !new File(getParent()).isDirectory()) return false;
            try { IO.Directory.CreateDirectory(full()); return true; } catch (System.Exception) { return false; }
        }
        public override string ToString() { return _path; }
    }

    public abstract class InputStream
    {
        public abstract int read();
        public virtual void close() { }
        // The bytes left (the stand-ins read whole streams as text).
        internal byte[] readAll() { var b = new IO.MemoryStream(); for (int c = read(); c >= 0; c = read()) b.WriteByte((byte)c); return b.ToArray(); }
    }

    public abstract class OutputStream
    {
        public abstract void write(int b);
        /// <summary>
        /// Bounds are not checked here, so a bad off or len gives .NET's IndexOutOfRangeException,
        /// while Java's OutputStream.write checks them first and throws IndexOutOfBoundsException.
        /// </summary>
        public virtual void write(sbyte[] b, int off, int len) { for (int i = 0; i < len; i++) write(b[off + i]); }
        public virtual void flush() { }
    }

    // The console as a byte stream: bytes are decoded as UTF-8 to the current Console.Out or Console.Error.
    internal sealed class ConsoleOutputStream : OutputStream
    {
        private readonly bool _err;
        private readonly System.Text.Decoder _dec = System.Text.Encoding.UTF8.GetDecoder();
        public ConsoleOutputStream(bool err) { _err = err; }
        private IO.TextWriter w() { return _err ? System.Console.Error : System.Console.Out; }
        public override void write(int b) { write(new sbyte[] { (sbyte)b }, 0, 1); }
        public override void write(sbyte[] b, int off, int len)
        {
            char[] chars = new char[len + 2];
            int n = _dec.GetChars((byte[])(System.Array)b, off, len, chars, 0);
            w().Write(chars, 0, n);
        }
        public override void flush() { w().Flush(); }
    }

    public class FileInputStream : InputStream
    {
        private readonly IO.Stream _in;
        public FileInputStream(File file)
        {
            // A null file fails here with .NET's NullReferenceException rather than Java's
            // NullPointerException. A directory gets the "No such file or directory" message,
            // while Java reports that it is a directory.
            if (!IO.File.Exists(file.getPath())) throw new FileNotFoundException(file.getPath() + " (No such file or directory)");
            try { _in = IO.File.OpenRead(file.getPath()); }
            catch (System.Exception e) { throw new FileNotFoundException(file.getPath() + " (" + e.Message + ")"); }
        }
        public override int read() { return _in.ReadByte(); }
        public override void close() { _in.Dispose(); }
    }

    public class ByteArrayOutputStream : OutputStream
    {
        private readonly IO.MemoryStream _buf = new IO.MemoryStream();
        public override void write(int b) { _buf.WriteByte((byte)b); }
        public override void write(sbyte[] b, int off, int len) { _buf.Write((byte[])(System.Array)b, off, len); }
        public virtual sbyte[] toByteArray() { return (sbyte[])(System.Array)_buf.ToArray(); }
        public virtual string toString() { return System.Text.Encoding.UTF8.GetString(_buf.ToArray()); }
        public override string ToString() { return toString(); }
    }

    // print/println write text as UTF-8; println ends lines with "\n".
    public class PrintStream : OutputStream
    {
        private readonly OutputStream _out; private readonly bool _autoFlush;
        public PrintStream(OutputStream @out, bool autoFlush) { if (@out == null) throw new NullPointerException(); _out = @out; _autoFlush = autoFlush; }
        public override void write(int b) { _out.write(b); if (_autoFlush && b == '\n') _out.flush(); }
        public virtual void print(string s)
        {
            byte[] b = System.Text.Encoding.UTF8.GetBytes(s ?? "null");
            _out.write((sbyte[])(System.Array)b, 0, b.Length);
            if (_autoFlush && (s ?? "").IndexOf('\n') >= 0) _out.flush();
        }
        public virtual void println(string s) { print((s ?? "null") + "\n"); }
        public override void flush() { _out.flush(); }
    }

    public abstract class Writer
    {
        public abstract void write(string s);
        public virtual void flush() { }
        public virtual void close() { }
    }

    // Writes UTF-8 text to a file; nothing is kept open between writes, so an unclosed writer still leaves its text.
    public class FileWriter : Writer
    {
        private readonly string _path;
        public FileWriter(File file)
        {
            _path = file.getPath();
            try { IO.File.WriteAllText(_path, ""); }
            catch (System.Exception e) { throw new FileNotFoundException(_path + " (" + e.Message + ")"); }
        }
        /// <summary>
        /// close is the empty one inherited from Writer, so writing after close still appends,
        /// while Java's FileWriter throws IOException once closed.
        /// </summary>
        public override void write(string s)
        {
            try { IO.File.AppendAllText(_path, s ?? throw new NullPointerException()); }
            catch (IO.IOException e) { throw new IOException(e.Message); }
        }
    }

    public class PrintWriter : Writer
    {
        private readonly Writer _w; private readonly OutputStream _out;
        public PrintWriter(Writer w) { _w = w ?? throw new NullPointerException(); }
        public PrintWriter(OutputStream @out) { _out = @out ?? throw new NullPointerException(); }
        /// <summary>
        /// Java's PrintWriter never throws IOException and only records an error flag, but here an
        /// IOException from a wrapped FileWriter passes straight out. Over an OutputStream, Java
        /// buffers the text until flush, while this sends it at once.
        /// </summary>
        public override void write(string s)
        {
            if (_w != null) { _w.write(s); return; }
            byte[] b = System.Text.Encoding.UTF8.GetBytes(s);
            _out.write((sbyte[])(System.Array)b, 0, b.Length);
        }
        public virtual void print(string s) { write(s ?? "null"); }
        /// <summary>
        /// Java ends println lines with the platform line separator, but here they always end in
        /// "\n".
        /// </summary>
        public virtual void println(string s) { write((s ?? "null") + "\n"); }
        public override void flush() { if (_w != null) _w.flush(); else _out.flush(); }
    }
}
