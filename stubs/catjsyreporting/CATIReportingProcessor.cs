// Stands in for the host's report processor base (catjsyreporting.CATIReportingProcessor): made by
// the `reporting` servlet with the session and the request parameters, it writes one report.
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyreporting
{
    public abstract class CATIReportingProcessor
    {
        private CATSession _session;
        private java.util.Hashtable _parameters;

        public CATIReportingProcessor(CATSession iSession, java.util.Hashtable iParameters)
        {
            _session = iSession;
            _parameters = iParameters;
        }
        public virtual CATSession getSession() { return _session; }
        /// Request parameters, name to value (String).
        public virtual java.util.Hashtable getParameters() { return _parameters; }
        public abstract string getReportMIMEType();
        /// Writes the report to oOut.
        public abstract void writeReport(java.io.PrintWriter oOut);
    }
}
