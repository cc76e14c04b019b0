// Stands in for the host's environments: a folder (set by the host with setDirectory) of plain
// text files <Name>.CATEnv, one NAME=value a line. Substitutions (such as %USER%) apply to the
// values read, not to the values saved.
using System.Collections.Generic;

namespace com.quavanex.catjsystem.catjsyenv
{
    public class CATEnvironment
    {
        public const string EXTENSION = ".CATEnv";
        private static string _directory = ".";
        private readonly string _name;
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _substitutions = new Dictionary<string, string>();

        public static void setDirectory(string iDirectory) { _directory = iDirectory; }

        /// Names of the environments of the folder, sorted.
        public static string[] getEnvironmentNames()
        {
            List<string> names = new List<string>();
            if (System.IO.Directory.Exists(_directory))
                foreach (string file in System.IO.Directory.GetFiles(_directory, "*" + EXTENSION))
                    names.Add(System.IO.Path.GetFileNameWithoutExtension(file));
            names.Sort(System.StringComparer.Ordinal);
            return names.ToArray();
        }

        public CATEnvironment(string iName)
        {
            _name = iName;
            string path = getFile();
            if (iName == null || !System.IO.File.Exists(path))
                throw new CATEnvException("Environment " + iName + " not found in " + _directory);
            foreach (string line in System.IO.File.ReadAllLines(path))
            {
                string l = line.Trim();
                int eq = l.IndexOf('=');
                if (l.Length == 0 || l.StartsWith("#") || eq <= 0)
                    continue;
                string name = l.Substring(0, eq).Trim();
                if (!_values.ContainsKey(name))
                    _names.Add(name);
                _values[name] = l.Substring(eq + 1).Trim();
            }
        }

        private string getFile() { return System.IO.Path.Combine(_directory, _name + EXTENSION); }

        public virtual string getName() { return _name; }

        /// The value with the substitutions made, or iDefault when the variable is not set.
        public virtual string getValue(string iName, string iDefault)
        {
            string value;
            if (iName == null || !_values.TryGetValue(iName, out value))
                return iDefault;
            foreach (KeyValuePair<string, string> s in _substitutions)
                value = value.Replace(s.Key, s.Value);
            return value;
        }

        public virtual void setValue(string iName, string iValue)
        {
            if (!_values.ContainsKey(iName))
                _names.Add(iName);
            _values[iName] = iValue == null ? "" : iValue;
        }

        public virtual void delVariable(string iName)
        {
            _names.Remove(iName);
            _values.Remove(iName);
        }

        public virtual string[] getVariables() { return _names.ToArray(); }

        /// From now on, iPattern in values read is replaced by iValue.
        public virtual void substitute(string iPattern, string iValue)
        {
            _substitutions[iPattern] = iValue == null ? "" : iValue;
        }

        /// Writes the variables to the environment file.
        public virtual void save()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (string name in _names)
                text.Append(name).Append('=').Append(_values[name]).Append('\n');
            try
            {
                System.IO.File.WriteAllText(getFile(), text.ToString());
            }
            catch (System.Exception e)
            {
                throw new CATEnvException("Cannot save environment " + _name + ": " + e.Message);
            }
        }
    }
}
