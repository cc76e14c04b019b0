// Stands in for the dialog engine's recorder: writes what a recorded window does (activations, user events, comments,
// full state checks, new session managers) either as a .jdr script, one statement a line:
//   # comment | NewSessionManager | NewStackerSessionManager | Activate "window" "command" "document"
//   Event "/window/widget/..." "Notification" "value" | Check "/window/widget/..." "state" | Unstack "window"
// or as the Java program it was made for (class <name> in <package>, a replay() calling the same statements).
// Widget paths and values asked to be kept outside go to InputData/<name>.paths and <name>.keys (KEY=value
// lines), and the statements name them as path("W1") and key("K1").
namespace com.quavanex.catjdialog;

using System.IO;
using System.Text;

public class CATRecord {
    private StreamWriter _out, _paths, _keys;
    private readonly bool _java;
    private int _pathCount, _keyCount;

    /// <summary>A .jdr record; iAppend adds to an existing file.</summary>
    public CATRecord(java.io.File iJdr, bool iExternWidgetPaths, bool iExternKeys, bool iAppend) {
        _out = new StreamWriter(iJdr.getPath(), iAppend, new UTF8Encoding(false));
        Extern(Path.ChangeExtension(iJdr.getPath(), null), iExternWidgetPaths, iExternKeys, iAppend);
        if (!iAppend) _out.WriteLine("# CATJDialog record - generated file");
        _out.Flush();
    }

    /// <summary>A record written as the Java program iPackage.iName in iJava; extern paths and keys go to iInputData.</summary>
    public CATRecord(string iName, string iPackage, java.io.File iJava, java.io.File iInputData, bool iExternWidgetPaths, bool iExternKeys, bool iAppend) {
        _java = true;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(iJava.getPath())));
        _out = new StreamWriter(iJava.getPath(), false, new UTF8Encoding(false));
        Extern(Path.Combine(iInputData.getPath(), iName), iExternWidgetPaths, iExternKeys, false);
        _out.WriteLine("// CATJDialog record - generated file");
        _out.WriteLine("package " + iPackage + ";");
        _out.WriteLine();
        _out.WriteLine("public class " + iName + " extends com.quavanex.catjdialog.CATJavaReplay {");
        _out.WriteLine("    public void replay() throws Exception {");
        _out.Flush();
    }

    // The files <iStem>.paths and <iStem>.keys of the widget paths and values kept outside.
    private void Extern(string iStem, bool iExternWidgetPaths, bool iExternKeys, bool iAppend) {
        if (iExternWidgetPaths) _paths = new StreamWriter(iStem + ".paths", iAppend, new UTF8Encoding(false));
        if (iExternKeys) _keys = new StreamWriter(iStem + ".keys", iAppend, new UTF8Encoding(false));
    }

    public virtual void recordNewSessionManager() { statement("NewSessionManager"); }

    public virtual void recordNewStackerSessionManager() { statement("NewStackerSessionManager"); }

    public virtual void recordActivate(CATDocumentManager iManager, string iCommand, string iDocument) {
        if (iCommand == null) return;   // a window without a command: nothing to activate
        statement("Activate", Quote(iManager.getName()), Quote(iCommand), Quote(iDocument));
    }

    /// <summary>The user closed the command on top of the window.</summary>
    public virtual void recordUnstack(CATDocumentManager iManager) { statement("Unstack", Quote(iManager.getName())); }

    /// <summary>A user event on a widget of a recorded window (the engine calls this for each one).</summary>
    public virtual void recordEvent(CATDialog iWidget, string iNotification, string iValue) {
        statement("Event", PathOf(iWidget), Quote(iNotification), Key(iValue));
    }

    /// <summary>The state of one widget, written by a full check.</summary>
    public virtual void recordState(CATDialog iWidget, string iState) {
        statement("Check", PathOf(iWidget), Key(iState));
    }

    public virtual void writeComment(string iComment) {
        lock (this) {
            if (_out == null) return;
            foreach (string line in (iComment ?? "").Replace("\r", "").Split('\n'))
                _out.WriteLine(_java ? "        // " + line : "# " + line);
            _out.Flush();
        }
    }

    public virtual void close() {
        lock (this) {
            if (_out == null) return;
            if (_java) { _out.WriteLine("    }"); _out.WriteLine("}"); }
            _out.Close();
            if (_paths != null) _paths.Close();
            if (_keys != null) _keys.Close();
            _out = _paths = _keys = null;
        }
    }

    private void statement(string iName, params string[] iArgs) {
        lock (this) {
            if (_out == null) return;
            if (_java) _out.WriteLine("        " + char.ToLowerInvariant(iName[0]) + iName.Substring(1) + "(" + string.Join(", ", iArgs) + ");");
            else _out.WriteLine(iArgs.Length == 0 ? iName : iName + " " + string.Join(" ", iArgs));
            _out.Flush();
        }
    }

    // The widget's path from its command window, "/window/child/...", as the replay looks widgets up.
    private string PathOf(CATDialog iWidget) {
        string path = "";
        for (CATDialog w = iWidget; w != null; w = w is CATDocumentManager ? null : w.getParent()) path = "/" + w.getName() + path;
        if (_paths == null) return Quote(path);
        string key = "W" + (++_pathCount);
        _paths.WriteLine(key + "=" + path);
        _paths.Flush();
        return "path(" + Quote(key) + ")";
    }

    private string Key(string iValue) {
        if (_keys == null || iValue == null) return Quote(iValue);
        string key = "K" + (++_keyCount);
        _keys.WriteLine(key + "=" + iValue.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"));
        _keys.Flush();
        return "key(" + Quote(key) + ")";
    }

    // A string as the scripts write it (the .jdr, the Java program and the request scripts): quoted, \ escapes.
    internal static string Quote(string s) {
        if (s == null) return "null";
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"";
    }
}
