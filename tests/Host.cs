// Test fixture doing the host's part: a temporary environment folder whose CATInstallPath is the
// repository root, a session for it, and user actions sent to the `html` servlet as the console does.
using System;
using System.IO;
using System.Linq;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyenv;
using com.quavanex.catjsystem.catjsyprocess;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Host
{
    public static readonly string Root = FindRoot();
    public readonly string EnvDir;
    public readonly CATSession Session;
    public string Window = "Main";

    /// iVariables: extra "NAME=value" lines of the environment.
    public Host(params string[] iVariables) : this("Default", iVariables) { }

    public Host(string iEnvName, string[] iVariables)
    {
        EnvDir = Path.Combine(Path.GetTempPath(), "cathost-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EnvDir);
        File.WriteAllLines(Path.Combine(EnvDir, iEnvName + ".CATEnv"),
            new[] { "CATInstallPath=" + Root }.Concat(iVariables ?? new string[0]));
        CATEnvironment.setDirectory(EnvDir);
        Session = new CATSession(new CATEnvironment(iEnvName), "admin", null);
    }

    /// One console line ("open CATJadEnvList", "click Set", a URL...); returns the servlet's answer.
    public string Do(string iLine)
    {
        CATSession.setCurrentSession(Session);
        object[] r = iLine.StartsWith("/")
            ? CATServletManager.CATHostRequest.fromURL(iLine)
            : new object[] { "html", "/" + Window, new CATServletManager.CATHostRequest("/html/" + Window, CATHtmlServlet.parse(iLine)) };
        CATServletManager.CATHostRequest req = (CATServletManager.CATHostRequest)r[2];
        CATServletManager.getServletManager(Session).service(Session, (string)r[0], (string)r[1], req);
        LastStatus = req.getStatus();
        return req.getText();
    }

    public int LastStatus;

    public CATDocumentManager Win() { return CATSessionManager.getSessionManager(Session).getCommandWindow(Window); }

    /// A widget of the active command by name (or path "A/B").
    public CATDialog W(string iName) { return Win().getActiveCommand().findChild(iName); }

    /// The row keys of a table as the front end reads them: its model started before and stopped after.
    public string[] Rows(string iTable)
    {
        CATKeyTableModel m = ((CATTable)W(iTable)).getKeyModel();
        m.start(Session);
        string[] keys = m.getAllKeys();
        m.stop(Session);
        return keys;
    }

    private static string FindRoot()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "resources", "dialog"))) return d.FullName;
        throw new InvalidOperationException("no resources/dialog above " + AppContext.BaseDirectory);
    }
}
