// Stands in for the host's request recorder. A record registers with its session; each request the servlet manager
// serves for that session (requestServed) and the checker accepts is written to the script as a statement of
// CATScriptInterpretor, and its User-Agent header and parameters to the request table "<name>.requests" beside it,
// as properties "<request>.h<n>=header=value" and "<request>.p<n>=parameter=value" (the form CATRequestsReplay reads).
namespace com.quavanex.catjsystem.catjsyhttprecord;

using System.Collections.Generic;
using System.IO;
using System.Text;
using com.quavanex.catjsystem.catjsyprocess;
using static com.quavanex.catjdialog.CATRecord; // Quote

public class CATRequestsRecord {
    public interface CATIRecordChecker {
        bool record(string iServlet, string iPathInfo, CATServletRequest iRequest);
    }

    private static readonly Dictionary<CATSession, CATRequestsRecord> _records = new Dictionary<CATSession, CATRequestsRecord>();
    private readonly CATSession _session;
    private readonly CATIRecordChecker _checker;
    private StreamWriter _script, _table;
    private int _count;
    private string _userAgent;

    /// <summary>Starts recording the session's requests into iScript; iNew starts a new script, else the record appends to it.</summary>
    public CATRequestsRecord(CATSession iSession, java.io.File iScript, bool iNew, CATIRecordChecker iChecker) {
        _session = iSession;
        _checker = iChecker;
        string script = iScript.getPath();
        string name = Path.GetFileName(script);
        if (name.EndsWith(".script")) name = name.Substring(0, name.Length - 7);
        string table = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(script)), name + ".requests");
        bool append = !iNew && File.Exists(script);
        if (append) foreach (string line in File.ReadAllLines(script)) if (line.StartsWith("SendRequest(")) _count++;
        _script = new StreamWriter(script, append, new UTF8Encoding(false));
        _table = new StreamWriter(table, append, new UTF8Encoding(false));
        if (!append) {
            _script.WriteLine("# CATJDialog requests record - generated file");
            _script.WriteLine("requests = LoadRequests(" + Quote(name + ".requests") + ")");
            _script.Flush();
        }
        lock (_records) {
            if (_records.TryGetValue(iSession, out CATRequestsRecord old)) old.close();
            _records[iSession] = this;
        }
    }

    public static CATRequestsRecord get(CATSession iSession) {
        lock (_records) return iSession != null && _records.TryGetValue(iSession, out CATRequestsRecord r) ? r : null;
    }

    /// <summary>Called by the servlet manager for each request it serves.</summary>
    public static void requestServed(CATSession iSession, string iServlet, string iPathInfo, CATServletRequest iRequest) {
        CATRequestsRecord r = get(iSession);
        if (r != null && (r._checker == null || r._checker.record(iServlet, iPathInfo, iRequest))) r.write(iServlet, iPathInfo, iRequest);
    }

    private void write(string iServlet, string iPathInfo, CATServletRequest iRequest) {
        lock (this) {
            if (_script == null) return;
            string req = "R" + (++_count);
            string agent = iRequest.getHeader("User-Agent");
            if (agent != null) {
                _table.WriteLine(req + ".h0=" + Escape("User-Agent=" + agent));
                if (agent != _userAgent) _script.WriteLine("SetUserAgent(" + Quote(agent) + ")");
                _userAgent = agent;
            }
            var names = new List<string>();
            for (java.util.Enumeration e = iRequest.getParameterNames(); e.hasMoreElements();) names.Add((string) e.nextElement());
            names.Sort(System.StringComparer.Ordinal);
            for (int i = 0; i < names.Count; i++) _table.WriteLine(req + ".p" + i + "=" + Escape(names[i] + "=" + iRequest.getParameter(names[i])));
            _script.WriteLine("SendRequest(" + Quote(iServlet) + ", " + Quote(iPathInfo) + ", requests.get(" + Quote(req) + "))");
            _table.Flush();
            _script.Flush();
        }
    }

    public virtual void writeComment(string iComment) {
        lock (this) {
            if (_script == null) return;
            _script.WriteLine("Trace(" + Quote(iComment) + ")");
            _script.Flush();
        }
    }

    /// <summary>Ends the record: the files are closed and the session no longer records.</summary>
    public virtual void close() {
        lock (_records) if (_records.TryGetValue(_session, out CATRequestsRecord r) && r == this) _records.Remove(_session);
        lock (this) {
            if (_script == null) return;
            _script.Close(); _table.Close();
            _script = _table = null;
        }
    }

    // A table value as CATNlsProperties reads it: plain, or quoted ("...";) with \n, \" and \\ when it has to be.
    private static string Escape(string s) {
        if (s.Trim() == s && s.IndexOfAny(new[] { '\n', '"', '\\' }) < 0) return s;
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\";";
    }
}
