// Stands in for the dialog engine's .jdr replay (com.quavanex.catjdialog.CATReplay, named by the scripts the
// CreateODT2 wizard writes): run by CATJRunOdt on a record written by CATRecord, it sends each recorded activation
// and user event (and each close of a command) as a request to the html servlet of the runner's session, as the
// user did, and compares each recorded widget state of a full check with the widget's state now. Widget paths and
// values kept outside, path("W1") and key("K1"), are read from <record>.paths and <record>.keys beside the record.
// The result is the number of failures.
namespace com.quavanex.catjdialog;

using System.Collections.Generic;
using System.Text;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyodt;

public class CATReplay : CATIOdt {
    private CATIOdtSupport _support;
    private int _failures;
    private Dictionary<string, string> _extern;

    public virtual int run(CATIOdtSupport iSupport, string[] iArgs) {
        _support = iSupport;
        _failures = 0;
        java.io.InputStream input = iSupport.readOdtInFile(iArgs[0]);
        byte[] bytes = input.readAll();
        input.close();
        _extern = new Dictionary<string, string>();
        Extern(iArgs[0], "paths", "path");
        Extern(iArgs[0], "keys", "key");
        int lineNo = 0;
        foreach (string raw in Encoding.UTF8.GetString(bytes).Replace("\r", "").Split('\n')) {
            lineNo++;
            string line = raw.Trim();
            if (line.Length == 0) continue;
            if (line.StartsWith("#")) { iSupport.printTrace(line); continue; }
            List<string> a = Words(line);
            for (int i = 1; i < a.Count; i++) if (a[i] != null && _extern.ContainsKey(a[i])) a[i] = _extern[a[i]];
            switch (a[0]) {
                case "NewSessionManager": case "NewStackerSessionManager": break;
                case "Activate": Send(a[1], Params("do", "stack", "cmd", a[2], "doc", a[3])); break;
                case "Event": Event(a[1], a[2], a[3]); break;
                case "Check": Check(a[1], a[2]); break;
                case "Unstack": Send(a[1], Params("do", "unstack")); break;
                default: Fail("line " + lineNo + ": unknown statement " + a[0]); break;
            }
        }
        return _failures;
    }

    // The KEY=value lines of <record>.<iSuffix>, if the record has that file, as iCall("KEY").
    private void Extern(string iRecord, string iSuffix, string iCall) {
        java.io.InputStream input;
        try { input = _support.readOdtInFile(System.IO.Path.ChangeExtension(iRecord, iSuffix)); }
        catch (java.io.FileNotFoundException) { return; }
        string text = Encoding.UTF8.GetString(input.readAll());
        input.close();
        foreach (string line in text.Replace("\r", "").Split('\n')) {
            int eq = line.IndexOf('=');
            if (eq > 0) _extern[iCall + "(" + CATRecord.Quote(line.Substring(0, eq)) + ")"] = com.quavanex.catjsystem.catjsysetting.CATSetting.unescape(line.Substring(eq + 1));
        }
    }

    private void Fail(string iWhy) { _support.printTrace("   Error: " + iWhy); _failures++; }

    // The widget of a recorded path "/window/command/child/..." (a command stacked in the window, shown or not):
    // {window name, widget or null, path below the command}.
    private object[] Find(string iPath) {
        string[] p = iPath.Trim('/').Split('/', 3);
        CATDocumentManager w = CATSessionManager.getSessionManager(_support.getSession()).getCommandWindow(p[0]);
        CATDialog top = w == null || p.Length < 2 ? null : w.getChild(p[1]);
        string rel = p.Length > 2 ? p[2] : null;
        return new object[] { p[0], top == null || rel == null ? top : top.findChild(rel), rel };
    }

    private void Event(string iPath, string iNotification, string iValue) {
        object[] f = Find(iPath);
        string rel = (string) f[2];
        if (rel == null) { Send((string) f[0], Params("do", "click", "w", iNotification)); return; }
        CATDialog w = (CATDialog) f[1];
        if (w == null) { Fail("no widget " + iPath); return; }
        string k = iValue, c = null;
        int bar = iValue == null ? -1 : iValue.LastIndexOf('|');
        if (bar >= 0 && (iNotification == "CellAction" || iNotification == "CellSelect")) { k = iValue.Substring(0, bar); c = iValue.Substring(bar + 1); }
        switch (iNotification) {
            case "Text": Send((string) f[0], Params("do", "type", "w", rel, "v", iValue ?? "")); break;
            case "Activate": Send((string) f[0], Params("do", w is CATTextField ? "enter" : "click", "w", rel)); break;
            case "StateChange": Send((string) f[0], Params("do", "click", "w", rel)); break;
            case "Select": Send((string) f[0], w is CATRadioButton ? Params("do", "click", "w", rel) : Params("do", "pick", "w", rel, "k", k, "v", k)); break;
            case "CellAction": Send((string) f[0], Params("do", "tick", "w", rel, "k", k, "c", c)); break;
            case "CellSelect": Send((string) f[0], Params("do", "pick", "w", rel, "k", k, "c", c)); break;
            case "Command":
                int sep = iValue.IndexOf('|');
                Send((string) f[0], Params("do", "menu", "w", rel, "cmd", sep < 0 ? iValue : iValue.Substring(0, sep), "k", sep < 0 ? null : iValue.Substring(sep + 1)));
                break;
            default: Fail("unknown event " + iNotification + " on " + iPath); break;
        }
    }

    private void Check(string iPath, string iState) {
        CATDialog w = (CATDialog) Find(iPath)[1];
        string now = w == null ? null : w.getStateText();
        if (now == iState) _support.printTrace("## Check " + iPath + " OK");
        else Fail("check of " + iPath + ": expected [" + iState + "], found [" + (w == null ? "no widget" : now) + "]");
    }

    private void Send(string iWindow, java.util.Hashtable iParams) {
        var req = new CATServletManager.CATHostRequest("/html/" + iWindow, iParams);
        _support.printTrace("## Request " + iWindow + " " + iParams.get("do") + " " + (iParams.get("w") ?? iParams.get("cmd")));
        CATServletManager.getServletManager(_support.getSession()).service(_support.getSession(), "html", "/" + iWindow, req);
        if (req.getStatus() != 200) Fail("HTTP status " + req.getStatus() + ": " + req.getText().Trim());
    }

    private static java.util.Hashtable Params(params string[] iPairs) {
        var p = new java.util.Hashtable();
        for (int i = 0; i + 1 < iPairs.Length; i += 2) if (iPairs[i + 1] != null) p.put(iPairs[i], iPairs[i + 1]);
        return p;
    }

    // The words of a statement: a bare word, "a quoted string" with \ escapes, or null.
    private static List<string> Words(string iLine) {
        var words = new List<string>();
        for (int i = 0; i < iLine.Length;) {
            if (char.IsWhiteSpace(iLine[i])) { i++; continue; }
            if (iLine[i] != '"') {
                int s = i;
                while (i < iLine.Length && !char.IsWhiteSpace(iLine[i])) i++;
                string w = iLine.Substring(s, i - s);
                words.Add(w == "null" ? null : w);
                continue;
            }
            var b = new StringBuilder();
            for (i++; i < iLine.Length && iLine[i] != '"'; i++) {
                char ch = iLine[i];
                if (ch == '\\' && i + 1 < iLine.Length) { ch = iLine[++i]; ch = ch == 'n' ? '\n' : ch == 'r' ? '\r' : ch == 't' ? '\t' : ch; }
                b.Append(ch);
            }
            i++;
            words.Add(b.ToString());
        }
        while (words.Count < 4) words.Add(null);
        return words;
    }
}
