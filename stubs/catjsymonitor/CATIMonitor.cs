// Stands in for the host's monitor interface (catjsymonitor.CATIMonitor): trace entry and exit of methods.
namespace com.quavanex.catjsystem.catjsymonitor
{
    public interface CATIMonitor
    {
        bool isTracing(int iLevel);
        void traceEntry(string iMethod, object[] iArgs);
        void traceExit(string iMethod, object iResult);
    }
}
