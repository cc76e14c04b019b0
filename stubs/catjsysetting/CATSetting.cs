// Stands in for the host's setting service: repositories of typed attributes, each with a lock,
// kept in plain text files <repository>.CATSetting under the folder named by the environment
// variable CATSettingPath (%USER% substituted by the environment). One line an attribute:
// name TAB type TAB lock TAB value, with \\ \t \n \r escaped. Changes stay in memory until saveRepo;
// resetRepo drops them.
using System.Collections.Generic;

namespace com.quavanex.catjsystem.catjsysetting
{
    public class CATSetting
    {
        public const int STRING = 1, INTEGER = 2, FLOAT = 3, DOUBLE = 4, SHORT = 5, BOOLEAN = 6, LONG = 7, XML = 8;

        /// One attribute of a repository: name, type code (STRING ... XML) and lock (0 or 1).
        public class CATAttribute
        {
            public string _name;
            public int _type;
            public int _lock;
            internal object _value;
        }

        private readonly string _folder;
        private readonly Dictionary<string, List<CATAttribute>> _repositories = new Dictionary<string, List<CATAttribute>>();

        public CATSetting(catjsyenv.CATEnvironment iEnv, bool iAdministrator)
        {
            _folder = iEnv.getValue("CATSettingPath", null);
            if (_folder == null || _folder.Length == 0)
                throw new CATSettingException(GetType().FullName, "CATJSystem", "CATSettingPath is not set in environment " + iEnv.getName());
        }

        private string getFile(string iRepo) { return System.IO.Path.Combine(_folder, iRepo + ".CATSetting"); }

        private List<CATAttribute> getRepo(string iRepo)
        {
            if (iRepo == null || iRepo.Length == 0)
                throw new CATSettingException(GetType().FullName, "CATJSystem", "No repository name");
            List<CATAttribute> repo;
            if (_repositories.TryGetValue(iRepo, out repo))
                return repo;
            repo = new List<CATAttribute>();
            string file = getFile(iRepo);
            if (System.IO.File.Exists(file))
            {
                foreach (string line in System.IO.File.ReadAllLines(file))
                {
                    string[] f = line.Split('\t');
                    if (f.Length < 4)
                        continue;
                    CATAttribute a = new CATAttribute();
                    a._name = unescape(f[0]);
                    a._type = int.Parse(f[1]);
                    a._lock = int.Parse(f[2]);
                    a._value = parse(a._type, unescape(f[3]));
                    repo.Add(a);
                }
            }
            _repositories[iRepo] = repo;
            return repo;
        }

        private CATAttribute find(string iRepo, string iName)
        {
            foreach (CATAttribute a in getRepo(iRepo))
                if (a._name == iName)
                    return a;
            return null;
        }

        private object get(string iRepo, string iName, int iType, object iDefault)
        {
            CATAttribute a = find(iRepo, iName);
            if (a == null)
                return iDefault;
            if (a._type != iType)
                throw new CATSettingException(GetType().FullName, "CATJSystem", "Attribute " + iName + " of " + iRepo + " is not of type " + iType);
            return a._value;
        }

        public virtual string getString(string iRepo, string iName, string iDefault) { return (string)get(iRepo, iName, STRING, iDefault); }
        public virtual int getInt(string iRepo, string iName, int iDefault) { return (int)get(iRepo, iName, INTEGER, iDefault); }
        public virtual float getFloat(string iRepo, string iName, float iDefault) { return (float)get(iRepo, iName, FLOAT, iDefault); }
        public virtual double getDouble(string iRepo, string iName, double iDefault) { return (double)get(iRepo, iName, DOUBLE, iDefault); }
        public virtual short getShort(string iRepo, string iName, short iDefault) { return (short)get(iRepo, iName, SHORT, iDefault); }
        public virtual bool getBoolean(string iRepo, string iName, bool iDefault) { return (bool)get(iRepo, iName, BOOLEAN, iDefault); }
        public virtual long getLong(string iRepo, string iName, long iDefault) { return (long)get(iRepo, iName, LONG, iDefault); }
        public virtual sbyte[] getXML(string iRepo, string iName, sbyte[] iDefault) { return (sbyte[])get(iRepo, iName, XML, iDefault); }

        private void set(string iRepo, string iName, object iValue)
        {
            CATAttribute a = find(iRepo, iName);
            setAttribute(iRepo, iName, iValue, a == null ? 0 : a._lock);
        }

        public virtual void setInt(string iRepo, string iName, int iValue) { set(iRepo, iName, iValue); }
        public virtual void setBoolean(string iRepo, string iName, bool iValue) { set(iRepo, iName, iValue); }

        /// Sets (or adds) the attribute; its type follows the value: string, int, float, double,
        /// short, bool, long or sbyte[] (XML).
        public virtual void setAttribute(string iRepo, string iName, object iValue, int iLock)
        {
            int type = iValue is string ? STRING : iValue is int ? INTEGER : iValue is float ? FLOAT : iValue is double ? DOUBLE
                : iValue is short ? SHORT : iValue is bool ? BOOLEAN : iValue is long ? LONG : iValue is sbyte[] ? XML : 0;
            if (type == 0 || iName == null || iName.Length == 0)
                throw new CATSettingException(GetType().FullName, "CATJSystem", "Cannot set attribute " + iName + " of " + iRepo);
            CATAttribute a = find(iRepo, iName);
            if (a == null)
            {
                a = new CATAttribute();
                a._name = iName;
                getRepo(iRepo).Add(a);
            }
            a._type = type;
            a._lock = iLock;
            a._value = iValue;
        }

        /// The attributes of the repository, or null when it has none.
        public virtual CATAttribute[] getAttributes(string iRepo)
        {
            List<CATAttribute> repo = getRepo(iRepo);
            return repo.Count == 0 ? null : repo.ToArray();
        }

        /// Removes the attribute; iLock is the lock level asked by the caller and is not checked.
        public virtual void delete(string iRepo, string iName, int iLock)
        {
            CATAttribute a = find(iRepo, iName);
            if (a == null)
                throw new CATSettingException(GetType().FullName, "CATJSystem", "No attribute " + iName + " in " + iRepo);
            getRepo(iRepo).Remove(a);
        }

        /// Writes the repository to its file.
        public virtual void saveRepo(string iRepo)
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (CATAttribute a in getRepo(iRepo))
                text.Append(escape(a._name)).Append('\t').Append(a._type).Append('\t').Append(a._lock).Append('\t').Append(escape(format(a._value))).Append('\n');
            try
            {
                System.IO.Directory.CreateDirectory(_folder);
                System.IO.File.WriteAllText(getFile(iRepo), text.ToString());
            }
            catch (System.Exception e)
            {
                throw new CATSettingException(GetType().FullName, "CATJSystem", "Cannot save " + iRepo + ": " + e.Message);
            }
        }

        /// Drops the changes not saved; the repository is read again from its file.
        public virtual void resetRepo(string iRepo)
        {
            _repositories.Remove(iRepo);
        }

        private static string format(object iValue)
        {
            if (iValue is sbyte[])
                return System.Text.Encoding.UTF8.GetString((byte[])(System.Array)iValue);
            if (iValue is bool)
                return (bool)iValue ? "true" : "false";
            return System.Convert.ToString(iValue, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static object parse(int iType, string iText)
        {
            System.IFormatProvider c = System.Globalization.CultureInfo.InvariantCulture;
            switch (iType)
            {
                case INTEGER: return int.Parse(iText, c);
                case FLOAT: return float.Parse(iText, c);
                case DOUBLE: return double.Parse(iText, c);
                case SHORT: return short.Parse(iText, c);
                case BOOLEAN: return iText == "true";
                case LONG: return long.Parse(iText, c);
                case XML: return (sbyte[])(System.Array)System.Text.Encoding.UTF8.GetBytes(iText);
                default: return iText;
            }
        }

        private static string escape(string iText)
        {
            return iText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        /// iText with its backslash escapes (\t \n \r, else the character itself) read in one pass.
        internal static string unescape(string iText)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            for (int i = 0; i < iText.Length; i++)
            {
                char c = iText[i];
                if (c == '\\' && i + 1 < iText.Length)
                {
                    c = iText[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                s.Append(c);
            }
            return s.ToString();
        }
    }
}
