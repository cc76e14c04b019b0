// Stands in for the host's user session: the environment (with %USER% and %CWD% substituted), the user,
// the locale, message catalogs and the people and organization service. The session made last on
// a thread is that thread's current session; other threads see the one made last anywhere.
using com.quavanex.catjsystem.catjsyenv;
using com.quavanex.catjsystem.catjsypo;

namespace com.quavanex.catjsystem.catjsyprocess
{
    public class CATSession
    {
        [System.ThreadStatic] private static CATSession _current;
        private static CATSession _last;
        private readonly CATEnvironment _env;
        private readonly string _user;
        private readonly string _locale;
        private CATMessageCatalog _catalog;
        private CATPO _po;

        public CATSession(CATEnvironment iEnv, string iUser, string iLocale)
        {
            _env = iEnv;
            _user = iUser;
            _locale = iLocale == null ? "en" : iLocale;
            _env.substitute("%USER%", iUser);
            // The folder the host started in, so that a shipped environment can name absolute paths.
            _env.substitute("%CWD%", System.IO.Directory.GetCurrentDirectory());
            setCurrentSession(this);
        }

        public static CATSession getCurrentSession() { return _current != null ? _current : _last; }

        public static void setCurrentSession(CATSession iSession)
        {
            _current = iSession;
            _last = iSession;
        }

        public virtual CATEnvironment getEnv() { return _env; }

        /// The login the session was opened with.
        public virtual string getUserID() { return _user; }

        /// The user of that login in the people and organization data, or null.
        public virtual CATIUser getUser() { return getPO().getUserFromLogin(_user); }

        public virtual string getLocale() { return _locale; }

        public virtual CATMessageCatalog getMessageCatalog()
        {
            if (_catalog == null)
                _catalog = new CATMessageCatalog(_env.getValue("CATInstallPath", ""), _locale);
            return _catalog;
        }

        public virtual CATPO getPO()
        {
            if (_po == null)
                _po = new CATPO(_env);
            return _po;
        }
    }
}
