// Stands in for the host's ODT init server ("CATJsyOdtInit"): the init services a test may ask for (-DODTEnv),
// read from the plain text file named by the environment variable CATOdtInitServices, one "Name=Description" a line
// (an empty description gives none; lines starting with # are comments).
namespace com.quavanex.catjsystem.catjsyodt;

using System.Collections.Generic;
using com.quavanex.catjsystem.catjsyenv;

public class CATOdtInitManager {
    private readonly List<string> _names = new List<string>();
    private readonly Dictionary<string, string> _descriptions = new Dictionary<string, string>();

    public CATOdtInitManager(CATEnvironment iEnv) {
        string file = iEnv == null ? null : iEnv.getValue("CATOdtInitServices", null);
        if (file == null || !System.IO.File.Exists(file)) return;
        foreach (string raw in System.IO.File.ReadAllLines(file)) {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int eq = line.IndexOf('=');
            string name = (eq < 0 ? line : line.Substring(0, eq)).Trim();
            string desc = eq < 0 ? "" : line.Substring(eq + 1).Trim();
            if (!_descriptions.ContainsKey(name)) _names.Add(name);
            _descriptions[name] = desc.Length == 0 ? null : desc;
        }
    }

    public virtual string[] getInitServiceNames() { return _names.ToArray(); }

    public virtual string getInitServiceDescription(string iName) {
        return iName != null && _descriptions.TryGetValue(iName, out string d) ? d : null;
    }
}
