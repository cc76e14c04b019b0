// Stands in for the host's message catalogs: <Catalog>.CATNls files under resources/msgcatalog of
// each install path entry (the first entry wins), with a language's own file in the folder
// msgcatalog/<lang>/ or named <Catalog>_<lang>.CATNls overriding the base file.
// Lines are `key = "value";` or `key=value`; `//` and `#` start comments.
using System.Collections.Generic;

namespace com.quavanex.catjsystem
{
    public class CATMessageCatalog
    {
        /// One catalog's keys and values, read from the .CATNls text form.
        public class CATNlsProperties : java.util.Properties
        {
            public virtual void load(java.io.InputStream iInput)
            {
                parse(System.Text.Encoding.UTF8.GetString(iInput.readAll()));
            }

            internal void parse(string iText)
            {
                foreach (string line in iText.Split('\n'))
                {
                    string l = line.Trim();
                    int eq = l.IndexOf('=');
                    if (l.Length == 0 || l.StartsWith("//") || l.StartsWith("#") || eq <= 0)
                        continue;
                    string value = l.Substring(eq + 1).Trim();
                    if (value.Length >= 3 && value.StartsWith("\"") && value.EndsWith("\";"))
                        value = catjsysetting.CATSetting.unescape(value.Substring(1, value.Length - 3));
                    put(l.Substring(0, eq).Trim(), value);
                }
            }
        }

        private readonly string _installPath;
        private readonly string _language;
        private readonly Dictionary<string, CATNlsProperties> _catalogs = new Dictionary<string, CATNlsProperties>();

        /// Catalogs under the entries of iInstallPath for iLocale ("fr_FR" gives language "fr").
        public CATMessageCatalog(string iInstallPath, string iLocale)
        {
            _installPath = iInstallPath == null ? "" : iInstallPath;
            _language = iLocale == null ? "" : iLocale.Split('_', '-')[0];
        }

        /// All keys of the catalog (empty when no file is found).
        public virtual java.util.Properties getCatalog(string iCatalog)
        {
            lock (_catalogs)
            {
                CATNlsProperties catalog;
                if (_catalogs.TryGetValue(iCatalog, out catalog))
                    return catalog;
                catalog = new CATNlsProperties();
                string[] entries = _installPath.Split(System.IO.Path.PathSeparator);
                for (int i = entries.Length - 1; i >= 0; i--)
                {
                    if (entries[i].Length == 0)
                        continue;
                    string dir = System.IO.Path.Combine(entries[i], "resources", "msgcatalog");
                    read(catalog, System.IO.Path.Combine(dir, iCatalog + ".CATNls"));
                    if (_language.Length == 0)
                        continue;
                    read(catalog, System.IO.Path.Combine(dir, iCatalog + "_" + _language + ".CATNls"));
                    read(catalog, System.IO.Path.Combine(dir, _language, iCatalog + ".CATNls"));
                }
                _catalogs[iCatalog] = catalog;
                return catalog;
            }
        }

        private static void read(CATNlsProperties ioCatalog, string iFile)
        {
            if (System.IO.File.Exists(iFile))
                ioCatalog.parse(System.IO.File.ReadAllText(iFile));
        }

        /// The message of iKey in iCatalog, or null.
        public virtual string get(string iCatalog, string iKey)
        {
            return getCatalog(iCatalog).getProperty(iKey);
        }
    }
}
