// Stands in for the host's event log manager implementation (catjsyeventlog.CATEventManagerImpl):
// configuration kept in a plain text file (key=value lines: active, connection, driver (one line
// per position: URL, user, password, driver class), fields (extension fields, comma separated),
// default and default.<SEVERITY>, thematics.<Name>=active,ERROR,WARNING,INFO,STATS); events kept in
// SQLite, the URL being the connection string.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using com.quavanex.catjsystem.catjsypersistency;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyeventlog
{
    public class CATEventManagerImpl : CATEventManager
    {
        private static string[] SEVERITIES = { "ERROR", "WARNING", "INFO", "STATS" };
        private string _file;
        private bool _active;
        private string[] _driver;
        private string _connectionName = "Default";
        private string[] _fields = new string[0];
        private bool _defaultActive = true;
        private bool[] _defaults = { true, true, true, true };
        private java.util.Vector _thematics = new java.util.Vector();

        public CATEventManagerImpl(string iFile)
        {
            _file = iFile;
            if (_file == null || !File.Exists(_file)) return;
            List<string> driver = new List<string>();
            foreach (string line in File.ReadAllLines(_file))
            {
                int eq = line.IndexOf('=');
                if (eq < 0 || line.StartsWith("#")) continue;
                string key = line.Substring(0, eq).Trim(), val = line.Substring(eq + 1).Trim();
                if (key == "active") _active = val == "true";
                else if (key == "connection") _connectionName = val;
                else if (key == "driver") driver.Add(val);
                else if (key == "fields") _fields = val.Length == 0 ? new string[0] : val.Split(',');
                else if (key == "default") _defaultActive = val == "true";
                else if (key.StartsWith("default.")) _defaults[Array.IndexOf(SEVERITIES, key.Substring(8))] = val == "true";
                else if (key.StartsWith("thematics."))
                {
                    string[] v = val.Split(',');
                    _thematics.addElement(new CATEventThematics(key.Substring(10), v[0] == "true",
                        new bool[] { v[1] == "true", v[2] == "true", v[3] == "true", v[4] == "true" }));
                }
            }
            if (driver.Count > 0) setConnectionDriver(driver.ToArray());
        }

        public override bool isActive() { return _active; }
        public override void setActive(bool iActive) { _active = iActive; }
        public virtual string[] getConnectionDriver() { return _driver; }
        public override void setConnectionDriver(string[] iDriver)
        {
            _driver = iDriver;
            lock (CATEvent._extensions) CATEvent._extensions[_connectionName] = _fields;
        }
        /// Name of the connection, null while no driver is set.
        public virtual string getConnectionName() { return _driver == null ? null : _connectionName; }
        public virtual bool getDefaultThematicsGlobalActivity() { return _defaultActive; }
        public override void setDefaultThematicsGlobalActivity(bool iActive) { _defaultActive = iActive; }
        public virtual bool getDefaultThematicsActivity(short iSeverity) { return _defaults[iSeverity]; }
        public override void setDefaultThematicsActivity(short iSeverity, bool iActive) { _defaults[iSeverity] = iActive; }
        public override java.util.Enumeration getThematics() { return _thematics.elements(); }

        /// The thematics named iName; when missing and iCreate, a new one with the default activities.
        internal CATEventThematics findThematics(string iName, bool iCreate)
        {
            lock (_thematics)
            {
                for (int i = 0; i < _thematics.size(); i++)
                    if (((CATEventThematics) _thematics.elementAt(i)).getName() == iName) return (CATEventThematics) _thematics.elementAt(i);
                if (!iCreate) return null;
                CATEventThematics th = new CATEventThematics(iName, _defaultActive, _defaults);
                _thematics.addElement(th);
                return th;
            }
        }

        public override void save()
        {
            if (_file == null) return;
            List<string> lines = new List<string>();
            lines.Add("active=" + (_active ? "true" : "false"));
            lines.Add("connection=" + _connectionName);
            if (_driver != null) foreach (string d in _driver) lines.Add("driver=" + d);
            lines.Add("fields=" + string.Join(",", _fields));
            lines.Add("default=" + (_defaultActive ? "true" : "false"));
            for (short s = 0; s < 4; s++) lines.Add("default." + SEVERITIES[s] + "=" + (_defaults[s] ? "true" : "false"));
            for (int i = 0; i < _thematics.size(); i++)
            {
                CATEventThematics th = (CATEventThematics) _thematics.elementAt(i);
                string v = th.isActive() ? "true" : "false";
                for (short s = 0; s < 4; s++) v += th.isActive(s) ? ",true" : ",false";
                lines.Add("thematics." + th.getName() + "=" + v);
            }
            File.WriteAllLines(_file, lines);
        }

        /// An open connection to the event store with the event table (and the extension fields)
        /// made when missing; null while no driver is set. The caller closes it.
        public virtual IDbConnection getConnection()
        {
            if (_driver == null) return null;
            SqliteConnection cnx = new SqliteConnection(_driver[0]);
            cnx.Open();
            CATTableDef def = CATEvent.getStaticTableDef();
            string sql = "CREATE TABLE IF NOT EXISTS " + def.getName() + " (\"UID\" INTEGER PRIMARY KEY AUTOINCREMENT";
            CATColumn[] cols = def.getColumns();
            for (int i = 1; i < cols.Length; i++) sql += ", \"" + cols[i].getName() + "\" " + cols[i].getSQLType();
            exec(cnx, sql + ")");
            List<string> have = new List<string>();
            using (IDbCommand cmd = cnx.CreateCommand())
            {
                cmd.CommandText = "PRAGMA table_info(" + def.getName() + ")";
                using (IDataReader r = cmd.ExecuteReader()) while (r.Read()) have.Add(r.GetString(1));
            }
            foreach (string f in _fields)
                if (!have.Contains(f)) exec(cnx, "ALTER TABLE " + def.getName() + " ADD COLUMN \"" + f.Replace("\"", "\"\"") + "\" TEXT");
            return cnx;
        }

        private static void exec(IDbConnection iCnx, string iSQL)
        {
            using (IDbCommand cmd = iCnx.CreateCommand()) { cmd.CommandText = iSQL; cmd.ExecuteNonQuery(); }
        }

        internal void log(CATSession iSession, string iThematics, short iSeverity, string iMessage)
        {
            if (!_active || _driver == null) return;
            CATEventThematics th = findThematics(iThematics, true);
            if (!th.isActive() || !th.isActive(iSeverity)) return;
            DateTime now = DateTime.Now;
            List<object> values = new List<object> { now.ToString("yyyy-MM-dd"), now.ToString("HH:mm:ss"), (long) iSeverity, iThematics, "" + iSession.getUserID(), iMessage };
            string names = "\"Date\", \"Time\", \"Severity\", \"Thematics\", \"User\", \"Message\"";
            foreach (string f in _fields)
            {
                names += ", \"" + f.Replace("\"", "\"\"") + "\"";
                values.Add(iSession.getEnv().getValue(f, null));
            }
            try
            {
                lock (this)
                    using (IDbConnection cnx = getConnection())
                    using (IDbCommand cmd = cnx.CreateCommand())
                    {
                        string marks = "";
                        for (int i = 0; i < values.Count; i++)
                        {
                            IDbDataParameter p = cmd.CreateParameter();
                            p.ParameterName = "@p" + i;
                            p.Value = values[i] ?? DBNull.Value;
                            cmd.Parameters.Add(p);
                            marks += (i > 0 ? ", " : "") + "@p" + i;
                        }
                        cmd.CommandText = "INSERT INTO " + CATEvent.getStaticTableDef().getName() + " (" + names + ") VALUES (" + marks + ")";
                        cmd.ExecuteNonQuery();
                    }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Event log: " + e.Message);
            }
        }
    }
}
