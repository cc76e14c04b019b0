// Stands in for the host's ODT runner support, as CATJRunOdt hands it to a test: the session, the files of the
// test's input folder (ADL_ODT_IN), the trace output, named traces and stack printing.
namespace com.quavanex.catjsystem.catjsyodt;

using com.quavanex.catjsystem.catjsyprocess;

public class CATIOdtSupport {
    private readonly CATSession _session;
    private readonly string _inputDir;
    private readonly System.IO.TextWriter _out;

    public CATIOdtSupport(CATSession iSession, string iInputDir, System.IO.TextWriter iOut) {
        _session = iSession;
        _inputDir = iInputDir;
        _out = iOut;
    }

    public virtual CATSession getSession() { return _session; }

    /// <summary>A file of the input folder; a missing file throws FileNotFoundException.</summary>
    public virtual java.io.InputStream readOdtInFile(string iName) {
        return new java.io.FileInputStream(new java.io.File(new java.io.File(_inputDir), iName));
    }

    public virtual void printTrace(string iMessage) { _out.WriteLine(iMessage); _out.Flush(); }

    public virtual void activateTrace(string iTraceName) {
        CATTrace.getTrace(iTraceName).activate(true);
        printTrace("## Trace " + iTraceName + " activated");
    }

    public virtual void printStack(string iMessage, java.lang.Throwable iThrowable) {
        if (iMessage != null) _out.WriteLine(iMessage);
        iThrowable.printStackTrace(new java.io.PrintWriter(new TextWriterOut(_out)));
        _out.Flush();
    }

    private sealed class TextWriterOut : java.io.Writer {
        private readonly System.IO.TextWriter _w;
        public TextWriterOut(System.IO.TextWriter iW) { _w = iW; }
        public override void write(string s) { _w.Write(s); }
    }
}
