// Stands in for the java.util package of the Java runtime: Vector, Hashtable, Properties,
// Enumeration, StringTokenizer and Date, behaving as Java does for what the module calls.
using java.lang;
using Coll = System.Collections;

namespace java.util
{
    public interface Enumeration
    {
        bool hasMoreElements();
        object nextElement();
    }

    public class NoSuchElementException : RuntimeException
    {
        public NoSuchElementException() { }
        public NoSuchElementException(string message) : base(message) { }
    }

    // An enumeration over a list read by index as it goes (as Vector.elements() does), or over a copy.
    internal sealed class ListEnumeration : Enumeration
    {
        private readonly Coll.IList _list; private int _i;
        public ListEnumeration(Coll.IList list) { _list = list; }
        public bool hasMoreElements() { return _i < _list.Count; }
        public object nextElement() { if (_i >= _list.Count) throw new NoSuchElementException("Vector Enumeration"); return _list[_i++]; }
    }

    public class Vector
    {
        /// <summary>
        /// Unlike Java's Vector and Hashtable, nothing here is synchronized.
        /// </summary>
        private readonly Coll.ArrayList _items;
        public Vector() { _items = new Coll.ArrayList(); }
        public Vector(int initialCapacity)
        {
            if (initialCapacity < 0) throw new IllegalArgumentException("Illegal Capacity: " + initialCapacity);
            _items = new Coll.ArrayList(initialCapacity);
        }
        private void check(int index, int bound)
        {
            if (index < 0 || index >= bound) throw new ArrayIndexOutOfBoundsException(index + " >= " + bound);
        }
        public virtual int size() { return _items.Count; }
        public virtual void addElement(object o) { _items.Add(o); }
        public virtual object elementAt(int index) { check(index, _items.Count); return _items[index]; }
        public virtual void setElementAt(object o, int index) { check(index, _items.Count); _items[index] = o; }
        public virtual void removeElementAt(int index) { check(index, _items.Count); _items.RemoveAt(index); }
        public virtual void removeAllElements() { _items.Clear(); }
        public virtual bool removeElement(object o) { int i = indexOf(o); if (i < 0) return false; _items.RemoveAt(i); return true; }
        public virtual int indexOf(object o) { for (int i = 0; i < _items.Count; i++) if (Equals(o, _items[i])) return i; return -1; }
        public virtual bool contains(object o) { return indexOf(o) >= 0; }
        public virtual Enumeration elements() { return new ListEnumeration(_items); }
        /// <summary>
        /// An array too small for the items makes ArrayList.CopyTo throw ArgumentException, where
        /// Java throws IndexOutOfBoundsException.
        /// </summary>
        public virtual void copyInto(object[] anArray) { _items.CopyTo(anArray, 0); }
    }

    // Keys are kept in the order they were first put (Java leaves the order unspecified); null keys or values are refused.
    public class Hashtable
    {
        private readonly Coll.Specialized.OrderedDictionary _map = new Coll.Specialized.OrderedDictionary();
        public Hashtable() { }
        public Hashtable(int initialCapacity) { if (initialCapacity < 0) throw new IllegalArgumentException("Illegal Capacity: " + initialCapacity); }
        private static object notNull(object o) { if (o == null) throw new NullPointerException(); return o; }
        public virtual object put(object key, object value)
        {
            notNull(value);
            object old = _map[notNull(key)];
            _map[key] = value;
            return old;
        }
        public virtual object get(object key) { return _map[notNull(key)]; }
        public virtual bool containsKey(object key) { return _map.Contains(notNull(key)); }
        public virtual Enumeration keys() { return new ListEnumeration(new Coll.ArrayList(_map.Keys)); }
    }

    // Key/value text pairs; reading them from text is the subclass's own (CATMessageCatalog.CATNlsProperties).
    public class Properties : Hashtable
    {
        public virtual string getProperty(string key) { return get(key) as string; }
    }

    public class StringTokenizer : Enumeration
    {
        private readonly string _str, _delims; private int _pos;
        public StringTokenizer(string str, string delim)
        {
            if (str == null) throw new NullPointerException();
            _str = str; _delims = delim;
        }
        /// <summary>
        /// A null delimiter set means no delimiters here, so the rest of the string is one token,
        /// while Java's tokenizer throws NullPointerException once used.
        /// </summary>
        private bool isDelim(char c) { return _delims != null && _delims.IndexOf(c) >= 0; }
        private int skip(int p) { while (p < _str.Length && isDelim(_str[p])) p++; return p; }
        private int scan(int p) { while (p < _str.Length && !isDelim(_str[p])) p++; return p; }
        public bool hasMoreTokens() { return skip(_pos) < _str.Length; }
        public string nextToken()
        {
            int start = skip(_pos);
            if (start >= _str.Length) throw new NoSuchElementException();
            _pos = scan(start);
            return _str.Substring(start, _pos - start);
        }
        public int countTokens()
        {
            int n = 0, p = _pos;
            while (true) { p = skip(p); if (p >= _str.Length) return n; p = scan(p); n++; }
        }
        public bool hasMoreElements() { return hasMoreTokens(); }
        public object nextElement() { return nextToken(); }
    }

    // A moment as milliseconds since 1970-01-01 UTC.
    public class Date
    {
        private readonly long _time;
        public Date(long date) { _time = date; }
        public virtual long getTime() { return _time; }
    }
}
