// Stands in for the host's workplace service: the portal configuration of the session's environment,
// kept in the plain text file named by the environment variable CATWorkplaceData (one KEY=value a
// line: AppServer, AppPort, AppURLRoot, ResultOutput, WPSServer, WPSBinPath, WPSUser, WPSPassword,
// and one "Workplace=Title|Long help" line per workplace), with the run output and results text.
namespace com.quavanex.catjdialog.catjdgworkplace
{
    using System.Collections.Generic;
    using System.IO;
    using com.quavanex.catjsystem.catjsyprocess;

    public class CATWorkplaceServices
    {
        private string _file;
        private CATWorkplaceProfile[] _profiles;
        private CATConfigEAppServer _eApp;
        private string _tempRep;
        private java.lang.StringBuffer _output = new java.lang.StringBuffer();
        private java.lang.StringBuffer _results = new java.lang.StringBuffer();

        public virtual void initConfig(CATSession iSession, string iCaller, int iMode)
        {
            _file = dataFile(iSession);
            List<CATWorkplaceProfile> profiles = new List<CATWorkplaceProfile>();
            Dictionary<string, string> data = read(_file, profiles);
            _profiles = profiles.ToArray();
            _eApp = new CATConfigEAppServer(iSession, iCaller);
            if (data.ContainsKey("AppServer")) _eApp.Server = data["AppServer"];
            if (data.ContainsKey("AppPort") && data["AppPort"].Length > 0) _eApp.Port = int.Parse(data["AppPort"]);
            if (data.ContainsKey("AppURLRoot")) _eApp.URLRoot = data["AppURLRoot"];
            _tempRep = data.ContainsKey("ResultOutput") ? data["ResultOutput"] : Path.GetTempPath();
        }

        public virtual CATConfigEAppServer geteAppServerProfile() { return _eApp; }
        public virtual string getTempRepPath() { return _tempRep; }
        public virtual CATWorkplaceProfile[] getWorkplaceProfile() { return _profiles; }

        public virtual void updateAppConfig(CATConfigEAppServer iConfig, string iResultOutput)
        {
            _eApp = iConfig;
            _tempRep = iResultOutput;
            store("AppServer", iConfig.Server);
            store("AppPort", iConfig.Port == 0 ? "" : iConfig.Port.ToString());
            store("AppURLRoot", iConfig.URLRoot);
            store("ResultOutput", iResultOutput);
        }

        public virtual void POUT(string iLine) { _output.append(iLine + "\n"); }

        public virtual void Dump()
        {
            foreach (CATWorkplaceProfile p in _profiles)
                POUT("Workplace " + p.getName(0) + (p.ShowFlg ? ": shown" : ": hidden"));
        }

        /// <summary>Moves the output written so far into the results.</summary>
        public virtual void flushOutput()
        {
            _results.append(_output.ToString());
            _output.setLength(0);
        }

        public virtual java.lang.StringBuffer getResults() { return _results; }

        internal static string dataFile(CATSession iSession)
        {
            return iSession.getEnv().getValue("CATWorkplaceData", null);
        }

        /// <summary>The settings of the data file; its workplaces go to oProfiles when given.</summary>
        internal static Dictionary<string, string> read(string iFile, List<CATWorkplaceProfile> oProfiles)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            if (iFile == null || !File.Exists(iFile)) return data;
            foreach (string line in File.ReadAllLines(iFile))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("Workplace="))
                {
                    string[] parts = line.Substring(10).Split('|', 2);
                    if (oProfiles != null) oProfiles.Add(new CATWorkplaceProfile(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : ""));
                }
                else if (eq > 0 && !line.StartsWith("#"))
                    data[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return data;
        }

        /// <summary>Keeps one setting, rewriting its line of the data file (or adding it).</summary>
        private void store(string iKey, string iValue) { write(_file, iKey, iValue ?? ""); }

        internal static void write(string iFile, string iKey, string iValue)
        {
            if (iFile == null) return;
            List<string> lines = File.Exists(iFile) ? new List<string>(File.ReadAllLines(iFile)) : new List<string>();
            int at = lines.FindIndex(l => l.StartsWith(iKey + "="));
            if (at < 0) lines.Add(iKey + "=" + iValue); else lines[at] = iKey + "=" + iValue;
            File.WriteAllLines(iFile, lines);
        }
    }
}
