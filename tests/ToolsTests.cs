// Debug panel, performance monitor, message catalogs, theme, quickbar and licences through the
// engine and the html servlet, then the rules they rest on.
using System.IO;
using System.Linq;
using com.quavanex.catjsystem;
using Xunit;

public class ToolsTests
{

    /// A workspace: Install (first install entry, installed catalog Foo), framework FwA (catalog Foo in
    /// msgcatalog, layouts Foo and Bar, language folders de and fr) and NoFw (no IdentityCard).
    static Host Workspace()
    {
        // The GUID gives each call its own folder under the temp path, so tests never share a
        // workspace.
        string ws = Path.Combine(Path.GetTempPath(), "ws" + System.Guid.NewGuid().ToString("N"));
        string cat = Path.Combine(ws, "FwA", "CNext", "resources", "msgcatalog");
        Directory.CreateDirectory(Path.Combine(ws, "Install", "resources", "msgcatalog"));
        Directory.CreateDirectory(Path.Combine(ws, "Install", "resources", "dialog"));
        Directory.CreateDirectory(Path.Combine(ws, "FwA", "IdentityCard"));
        Directory.CreateDirectory(Path.Combine(cat, "fr"));
        Directory.CreateDirectory(Path.Combine(cat, "de"));
        Directory.CreateDirectory(Path.Combine(ws, "FwA", "CNext", "resources", "dialog"));
        Directory.CreateDirectory(Path.Combine(ws, "NoFw", "CNext"));
        File.WriteAllText(Path.Combine(cat, "Foo.CATNls"), "Hello = \"Hello\";\n");
        // CatalogSelectorOpensViewer expects this .txt file not to be offered, and expects
        // Bar.CATNls to be offered although FwA only has a Bar.XMLDlg layout.
        File.WriteAllText(Path.Combine(cat, "Foo.txt"), "");
        File.WriteAllText(Path.Combine(ws, "FwA", "CNext", "resources", "dialog", "Foo.XMLDlg"), "<CATDialogBox/>");
        File.WriteAllText(Path.Combine(ws, "FwA", "CNext", "resources", "dialog", "Bar.XMLDlg"), "<CATDialogBox/>");
        // CatalogViewerShowsKeysByLanguage expects FwA's "Hello" in the English column. It expects
        // this installed text in the de and fr columns, whose folders hold no file. Bye is defined
        // only here.
        File.WriteAllText(Path.Combine(ws, "Install", "resources", "msgcatalog", "Foo.CATNls"), "Hello = \"Hello world\";\nBye = \"Bye\";\n");
        // CommandsAreSorted expects this layout name to appear as the last command.
        File.WriteAllText(Path.Combine(ws, "Install", "resources", "dialog", "zzLast.XMLDlg"), "<CATDialogBox/>");
        // The workspace Install folder comes first in the CATInstallPath list, before Host.Root.
        // CatalogSelectorTakesAFrameworkMissingAFolder depends on this order to find the workspace
        // folder again.
        return new Host("CATInstallPath=" + Path.Combine(ws, "Install") + Path.PathSeparator + Host.Root);
    }

    [Fact]
    public void DebugPanel()
    {
        Host h = new Host();
        // The trace is set inactive before the panel opens, so its first render is expected to
        // show it unticked as "[ ]".
        CATTrace.getTrace("DebugPanelTrace").activate(false);
        string page = h.Do("open CATJadDebug");
        // The star marks the current choice of a combo box, so Default is expected to be the theme
        // before Apply.
        Assert.Contains("CATComboBox Look \"Theme\" = [Contrast] [*Default]", page);
        Assert.Contains("DebugPanelTrace | [ ] DebugPanelTrace |", page);
        Assert.Contains("CATInstallPath | CATInstallPath | " + Host.Root, page);
        h.Do("select Look Contrast");
        h.Do("select Look Nope");   // refused: the combo keeps Contrast
        h.Do("click Apply");
        // Apply is expected to store the combo's value in the session's CATDialogLook variable.
        Assert.Equal("Contrast", h.Session.getEnv().getValue("CATDialogLook", null));
        Assert.Contains("[*Contrast]", h.Do("open CATJadDebug"));
        Assert.Contains("DebugPanelTrace | [x] DebugPanelTrace |", h.Do("tick Traces DebugPanelTrace"));
        h.Do("click Reload");
        // Edit is expected to stack an environment editor on Main. The unstack below returns to
        // the panel before Commands is used.
        Assert.Contains("CATJadEnvEditor [", h.Do("click Edit"));
        h.Do("unstack");
        Assert.Contains("== window Main: CATJadEnvList [", h.Do("pick Commands CATJadEnvList"));
    }

    [Fact]
    public void PerformanceMonitor()
    {
        Host h = new Host();
        Assert.Contains("toolbar: [Start] [Stop] [Refresh]", h.Do("open CATJadPerfMonitor"));
        h.Do("menu Table Start");
        // The environment list is opened in a second window, so the monitor in Main stays open
        // while the timed work runs.
        h.Window = "Other";
        h.Do("open CATJadEnvList");
        h.Window = "Main";
        h.Do("menu Table Stop");
        string page = h.Do("menu Table Refresh");
        Assert.Contains("| Name | Count | Elapse Time (ms) |", page);
        // At least one call to CATEnvironmentList is expected to have been counted between Start
        // and Stop.
        Assert.Matches(@"catjsyadmin.CATEnvironmentList \| [1-9]\d* \| \d+ \|", page);
        page = h.Do("pick Table com.quavanex.catjsystem.catjsyadmin.CATEnvironmentList");
        Assert.Matches(@"\n    onCreate \| onCreate \| 1 \| \d+ \|", page);
        // The monitor's own class is expected not to appear under the picked class.
        Assert.DoesNotContain("CATPerformanceMonitor", page);
        page = h.Do("pick Table onCreate");
        Assert.Contains("com.quavanex.catjsystem.catjsyadmin.CATPerformanceMonitor | ", page);
        // Picking a method is expected to list its callers flat, without "> " nesting markers.
        Assert.DoesNotContain("> ", page);
    }

    [Fact]
    public void CatalogSelectorOpensViewer()
    {
        Host h = Workspace();
        string page = h.Do("open CATJadMsgCatalogSelector");
        Assert.Contains("CATComboBox Framework \"Framework\" = [*FwA]\n", page);
        Assert.Contains("CATComboBox Catalog \"Catalog\" = [*Bar.CATNls] [Foo.CATNls]\n", page);
        h.Do("select Catalog Foo.CATNls");
        Assert.Contains("== window Main: MessageCatalogEditor [FwA*Foo.CATNls]", h.Do("click Edit"));
    }

    [Fact]
    public void CatalogSelectorTakesAFrameworkMissingAFolder()
    {
        Host h = Workspace();
        // The workspace root is the parent of the first CATInstallPath entry, which is the Install
        // folder set up by Workspace.
        string res = Path.Combine(Path.GetDirectoryName(h.Session.getEnv().getValue("CATInstallPath", "").Split(Path.PathSeparator)[0]), "FwB", "CNext", "resources");
        // The IdentityCard folder two levels above resources is what makes FwB count as a
        // framework; NoFw lacks one.
        Directory.CreateDirectory(Path.Combine(res, "..", "..", "IdentityCard"));
        Directory.CreateDirectory(Path.Combine(res, "dialog"));
        File.WriteAllText(Path.Combine(res, "dialog", "Qux.XMLDlg"), "<CATDialogBox/>");
        h.Do("open CATJadMsgCatalogSelector");
        // FwB has only a dialog folder and no msgcatalog folder, so the catalog is expected to be
        // derived from Qux.XMLDlg.
        Assert.Contains("CATComboBox Catalog \"Catalog\" = [*Qux.CATNls]\n", h.Do("select Framework FwB"));
        // With no language folders, only the Key and English columns are expected.
        Assert.Contains("| Key | English |\n", h.Do("click Edit"));
        // The case is then reversed: a msgcatalog folder with no dialog folder must still offer
        // Qux.CATNls.
        Directory.Move(Path.Combine(res, "dialog"), Path.Combine(res, "msgcatalog"));
        File.Move(Path.Combine(res, "msgcatalog", "Qux.XMLDlg"), Path.Combine(res, "msgcatalog", "Qux.CATNls"));
        h.Do("open CATJadMsgCatalogSelector");
        Assert.Contains("CATComboBox Catalog \"Catalog\" = [*Qux.CATNls]\n", h.Do("select Framework FwB"));
    }

    [Fact]
    public void CatalogViewerShowsKeysByLanguage()
    {
        Host h = Workspace();
        string page = h.Do("open MessageCatalogEditor FwA*Foo.CATNls");
        Assert.Contains("| Key | English | de | fr |", page);
        // Rows are expected in key order, so Bye comes before Hello.
        Assert.Equal(new[] { "Bye", "Hello" }, h.Rows("Table"));
        Assert.Contains("Bye | Bye | Bye | Bye |", page);
        Assert.Contains("Hello | Hello | Hello world | Hello world |", page);
    }

    [Fact]
    public void ThemeDialogOpens()
    {
        Assert.Contains("== window Main: JDialogTheme [", new Host().Do("open JDialogTheme"));
    }

    [Fact]
    public void QuickbarWizardMovesAndCloses()
    {
        Host h = new Host();
        Assert.Contains("CATWizard Wizard = page Commands", h.Do("open CATJdgQuickbarSetup"));
        Assert.Contains("page Finish", h.Do("click Next"));
        Assert.Contains("page Commands", h.Do("click Previous"));
        // Cancel closes the wizard and leaves Main with nothing open.
        Assert.Contains("(empty)", h.Do("click Cancel"));
        h.Do("open CATJdgQuickbarSetup");
        h.Do("click Next");
        // On the Finish page, Next is the Finish button: it closes the wizard.
        Assert.Contains("(empty)", h.Do("click Next"));
    }

    [Fact]
    public void LicencePanelClosesWithoutLicenceServer()
    {
        string page = new Host().Do("open CATJadLicenseGroup");
        // Without a licence server, the panel is expected to close itself and report the error in
        // a message box.
        Assert.Contains("== window Main: (empty)", page);
        Assert.Contains("MessageBox ERROR: Error: Licensing services not available", page);
    }

    [Fact]
    public void CommandsAreSorted()
    {
        Host h = Workspace();
        h.Do("open CATJadDebug");
        string[] commands = h.Rows("Commands");
        Assert.Equal("zzLast", commands.Last());
        // Ordinal comparison orders by character code, so every uppercase name sorts before
        // zzLast.
        Assert.Equal(commands.OrderBy(c => c, System.StringComparer.Ordinal), commands);
    }
}
