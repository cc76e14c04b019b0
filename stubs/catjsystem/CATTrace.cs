// Stands in for the host's named traces: each trace is registered once by name (the framework
// its user names is not kept) and can be switched on and off.
namespace com.quavanex.catjsystem
{
    public class CATTrace
    {
        private static readonly System.Collections.Generic.SortedDictionary<string, CATTrace> _traces =
            new System.Collections.Generic.SortedDictionary<string, CATTrace>(System.StringComparer.Ordinal);
        private bool _active;
        private CATTrace() { }

        public static CATTrace getTrace(string iName)
        {
            return getTrace(iName, null);
        }

        /// The trace of that name, registered on first use.
        public static CATTrace getTrace(string iName, string iFramework)
        {
            lock (_traces)
            {
                CATTrace trace;
                if (!_traces.TryGetValue(iName, out trace))
                    _traces[iName] = trace = new CATTrace();
                return trace;
            }
        }

        /// Names of all registered traces.
        public static string[] getTraces()
        {
            lock (_traces)
            {
                string[] names = new string[_traces.Count];
                _traces.Keys.CopyTo(names, 0);
                return names;
            }
        }

        public virtual bool isActivated() { return _active; }

        public virtual void activate(bool iOn) { _active = iOn; }
    }
}
