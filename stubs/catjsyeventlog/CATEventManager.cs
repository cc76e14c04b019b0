// Stands in for the host's event log manager (catjsyeventlog.CATEventManager): one manager per
// configuration file, named by the environment variable CATEventLogConfig (kept in memory only
// when the variable is unset), and the entry the host calls to log what it does.
using System.Collections.Generic;
using com.quavanex.catjsystem.catjsyenv;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyeventlog
{
    public abstract class CATEventManager
    {
        private static Dictionary<string, CATEventManagerImpl> _impls = new Dictionary<string, CATEventManagerImpl>();

        public static CATEventManagerImpl getImpl(CATEnvironment iEnv)
        {
            string file = iEnv.getValue("CATEventLogConfig", null);
            if (file != null && file.Length == 0) file = null;
            string key = file != null ? System.IO.Path.GetFullPath(file) : "env:" + iEnv.getName();
            lock (_impls)
            {
                CATEventManagerImpl impl;
                if (!_impls.TryGetValue(key, out impl)) _impls[key] = impl = new CATEventManagerImpl(file == null ? null : key);
                return impl;
            }
        }

        public static CATEventThematics getThematics(CATEnvironment iEnv, string iName)
        {
            return getImpl(iEnv).findThematics(iName, false);
        }

        /// Called by the host for what it does: writes an event when logging is active, a connection
        /// is set and thematics iThematics (made with the default activities when new) is active for
        /// iSeverity. Extension fields take the session's environment variables of the same name.
        public static void logEvent(CATSession iSession, string iThematics, short iSeverity, string iMessage)
        {
            if (iSession == null || iSession.getEnv() == null) return;
            getImpl(iSession.getEnv()).log(iSession, iThematics, iSeverity, iMessage);
        }

        public abstract bool isActive();
        public abstract void setActive(bool iActive);
        public abstract void setConnectionDriver(string[] iDriver);
        public abstract void save();
        public abstract void setDefaultThematicsGlobalActivity(bool iActive);
        public abstract void setDefaultThematicsActivity(short iSeverity, bool iActive);
        public abstract java.util.Enumeration getThematics();
    }
}
