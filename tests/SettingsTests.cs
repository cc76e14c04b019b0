// Setting repositories, proxy, options container and its panels through the engine
// as the console does, then the rules they rest on.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsysetting;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own settings directory.
    /// </summary>
    private string _settings = Path.Combine(Path.GetTempPath(), "catset-" + System.Guid.NewGuid().ToString("N"));

    /// A host whose settings live in _settings/<user>, user "admin" an administrator.
    private Host Make(params string[] iVariables)
    {
        Directory.CreateDirectory(_settings);
        string po = Path.Combine(_settings, "po.xml");
        File.WriteAllText(po, "<PO><Group ID='g:adm' Name='Admins'/><User ID='u:admin' Login='admin' Name='Ada Admin' Groups='g:adm'/></PO>");
        // %USER% in CATSettingPath places each user's repositories in a subfolder, and
        // CATAdministrators=g:adm makes admin, a member of g:adm, an administrator.
        string[] vars = { "CATSettingPath=" + Path.Combine(_settings, "%USER%"), "CATPOFile=" + po, "CATAdministrators=g:adm" };
        // Extra variables are appended after the defaults; the AdminOnly test expects its later
        // CATAdministrators to take effect.
        return new Host(vars.Length + iVariables.Length == 3 ? vars : Concat(vars, iVariables));
    }

    private static string[] Concat(string[] a, string[] b) { string[] r = new string[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }

    /// <summary>
    /// This is where repositories saved for user admin land, given the %USER% path above.
    /// </summary>
    private string Repo(string iRepo) { return Path.Combine(_settings, "admin", iRepo + ".CATSetting"); }

    /// <summary>
    /// A new CATSetting is built on each call and is used to read what the UI stored, or to write
    /// data before a page opens.
    /// </summary>
    private static CATSetting Setting(Host h) { return new CATSetting(h.Session.getEnv(), false); }

    [Fact]
    public void RepositoryEditorShowsSetsLocksDeletesSavesAndResets()
    {
        Host h = Make();
        CATSetting s = Setting(h);
        s.setAttribute("Repo", "Count", 3, 0);
        s.setAttribute("Repo", "Label", "x", 0);
        s.saveRepo("Repo");
        string page = h.Do("open CATJadSettingEditor Default/admin/Repo");
        Assert.Contains("Default / admin / Repo", page);
        // Rows read "index | name | type | lock | value |".
        Assert.Contains("0 | Count | integer | [ ]  | 3 |", page);
        // Picking row 1 at column 0 loads that entry into the Name and ComboType fields.
        page = h.Do("pick Content 1 0");
        Assert.Equal("Label", ((CATTextField)h.W("Name")).getText());
        Assert.Equal("string", ((CATComboBox)h.W("ComboType")).getSelection());
        h.Do("type Name Ratio");
        h.Do("type Value 2.5");
        h.Do("select ComboType double");
        // Set under a new name appends the entry as row 2 instead of replacing Label.
        Assert.Contains("2 | Ratio | double | [ ]  | 2.5 |", h.Do("click Set"));
        h.Do("click Save");
        // Saved lines read name, type code, lock flag and value, split by tabs; here double is
        // code 4.
        Assert.Contains("Ratio\t4\t0\t2.5", File.ReadAllText(Repo("Repo")));
        h.Do("type Name Count");
        h.Do("click Delete");
        Assert.DoesNotContain("Count", h.Do("click Refresh"));
        // Delete followed by Refresh shows Count gone, and Reset brings back the stored entry.
        Assert.Contains("Count | integer", h.Do("click Reset"));
        // Picking column 2 of row 0 toggles the lock, saved below as flag 1 with integer type code
        // 2.
        Assert.Contains("0 | Count | integer | [x]  | 3 |", h.Do("pick Content 0 2"));
        h.Do("click Save");
        Assert.Contains("Count\t2\t1\t3", File.ReadAllText(Repo("Repo")));
    }

    [Fact]
    public void ProxyPanelShowsStoredSettingsWithDecodedPassword()
    {
        Host h = Make();
        string page = h.Do("open CATJadProxyConfig");
        Assert.Contains("userValueLabel \"Ada Admin\"", page);
        // With nothing stored, the port field shows 80.
        Assert.Equal("80", ((CATTextField)h.W("portField")).getText());
        CATSetting s = Setting(h);
        s.setAttribute("ProxyConfig", "ProxyHost", "proxy.example", 0);
        s.setInt("ProxyConfig", "ProxyPort", 3128);
        s.setAttribute("ProxyConfig", "ProxyUsername", "bob", 0);
        // The password is stored encoded, and the panel is expected to show it decoded.
        s.setAttribute("ProxyConfig", "ProxyPassword", "c2VjcmV0", 0);
        s.saveRepo("ProxyConfig");
        // Reopening the panel reads the repository saved just above.
        h.Do("open CATJadProxyConfig");
        Assert.Equal("proxy.example", ((CATTextField)h.W("hostField")).getText());
        Assert.Equal("3128", ((CATTextField)h.W("portField")).getText());
        Assert.Equal("bob", ((CATTextField)h.W("usernameField")).getText());
        Assert.Equal("secret", ((CATTextField)h.W("passwordField")).getText());
    }

    [Fact]
    public void OptionsTreeOpensPanelsAppliesAndDiscards()
    {
        Host h = Make();
        string page = h.Do("open CATJadOptions");
        // Save and Discard stay disabled until a panel changes something.
        Assert.Contains("[Save (disabled)] [Discard (disabled)]", page);
        Assert.Contains("(/Security)", page);
        // The parent node is picked before its child, as EveryCategoryOfferedOpens also does.
        h.Do("pick categoryTree /Display");
        page = h.Do("pick categoryTree /Display/Table");
        Assert.Contains("CATOptionPanel CATJadTablePrefs", page);
        Assert.Contains("[Save] [Discard] [Apply]", h.Do("select TruncateCB Truncated"));
        // Apply writes the pending change, here CellTruncatePolicy with integer type code 2 and
        // value 1, and then disables itself.
        Assert.Contains("[Apply (disabled)]", h.Do("click Apply"));
        Assert.Contains("CellTruncatePolicy\t2\t0\t1", File.ReadAllText(Repo("CATJDialogPrefs")));
        h.Do("select ToolbarPolicyCB Hidden");
        // Cancel closes the panel without storing the toolbar change, so the policy read back
        // stays 0.
        Assert.DoesNotContain("CATJadTablePrefs", h.Do("click Cancel"));
        Assert.Equal(0, CATJDialogPrefs.getTableToolbarDisplayPolicy(Setting(h)));
        h.Do("pick categoryTree /Settings");
        Assert.Contains("CATOptionPanel CATJadMailConfig", h.Do("pick categoryTree /Settings/Mail"));
        Assert.Contains("CATOptionPanel CATJadToolbarPrefs", h.Do("pick categoryTree /Display/Toolbar"));
    }

    [Fact]
    public void AdminOnlyOptionsHiddenFromOthers()
    {
        // The appended CATAdministrators names a group that admin is not in, so admin is not an
        // administrator.
        Host h = Make("CATAdministrators=g:nobody");
        string page = h.Do("open CATJadOptions CATJadSSOConfig");
        Assert.DoesNotContain("(/Security)", page);
        Assert.DoesNotContain("CATOptionPanel", page);
        Assert.Contains("(/Display)", page);
        h.Do("pick categoryTree /Settings");
        Assert.DoesNotContain("CATOptionPanel", h.Do("pick categoryTree /Settings/Proxy"));
        // An admin-only panel such as Proxy answers with status 404 instead of opening.
        Assert.Equal(404, h.LastStatus);
    }

    [Fact]
    public void EveryCategoryOfferedOpens()
    {
        Host h = Make();
        string page = h.Do("open CATJadOptions") + h.Do("pick categoryTree /Settings") + h.Do("pick categoryTree /Display");
        // The regex takes every "(/path)" label that ends a line, across all three pages, and
        // Distinct drops repeats.
        foreach (string key in Regex.Matches(page, @"\((/[\w/]+)\)\n").Select(m => m.Groups[1].Value).Distinct())
        {
            h.Do("open CATJadOptions");
            // For a nested key such as /Display/Table, LastIndexOf gives 8, so /Display is picked
            // first; a top-level key gives 0 and skips this step.
            if (key.LastIndexOf('/') > 0) h.Do("pick categoryTree " + key.Substring(0, key.LastIndexOf('/')));
            h.Do("pick categoryTree " + key);
            Assert.True(h.LastStatus == 200, key);
        }
    }

    [Fact]
    public void TablePrefsShowStoredPolicyAndStoreChange()
    {
        Host h = Make();
        CATSetting s = Setting(h);
        CATJDialogPrefs.setCellTruncatePolicy(s, 2);
        s.saveRepo("CATJDialogPrefs");
        string page = h.Do("open CATJadOptions CATJadTablePrefs");
        // The asterisk marks the stored choice, so policy 2 is the third item.
        Assert.Contains("TruncateCB \"Cell text\" = [Full text] [Truncated] [*Truncated with tooltip]", page);
        h.Do("select ToolbarPolicyCB Icons only");
        h.Do("click OK");
        // OK stores the toolbar policy, and Icons only is read back as 2.
        Assert.Equal(2, CATJDialogPrefs.getTableToolbarDisplayPolicy(Setting(h)));
    }

    [Fact]
    public void ToolbarPrefsStoreIconSizeAndHideItWithPolicy1()
    {
        Host h = Make();
        string page = h.Do("open CATJadOptions CATJadToolbarPrefs");
        Assert.Contains("small \"Small\" = [x]", page);
        h.Do("click large");
        // Clicking large writes nothing until OK.
        Assert.False(File.Exists(Repo("CATJadToolbarPrefs")));
        // Text only, policy 1, hides the toolbar preview frame.
        Assert.DoesNotContain("webPartFrame", h.Do("select PolicyCB Text only"));
        h.Do("click OK");
        Assert.Equal(1, CATJDialogPrefs.getToolbarDisplayPolicy(Setting(h)));
        Assert.True(Setting(h).getBoolean("CATJadToolbarPrefs", "Large", false));
        // Large and Small act as a pair, so choosing large stores Small as false.
        Assert.False(Setting(h).getBoolean("CATJadToolbarPrefs", "Small", true));
    }

    [Fact]
    public void MailSsoAndPluginPanelsOpenWithTheirFields()
    {
        Host h = Make();
        Assert.Contains("CATTextField serverport", h.Do("open CATJadOptions CATJadMailConfig"));
        Assert.Contains("CATTextField CATLoginCookieDomain", h.Do("open CATJadOptions CATJadSSOConfig"));
        Assert.Contains("CATTextField installerMozillaLocation", h.Do("open CATJadOptions CATJadJavaPluginConfig"));
    }

    [Fact]
    public void EnvironmentEditorInOptionsTurnsApplyOn()
    {
        Host h = Make();
        h.Do("open CATJadOptions CATJadEnvEditor");
        h.Do("type Name X");
        h.Do("type Value 1");
        Assert.Contains("[Save] [Discard] [Apply]", h.Do("click Set"));
        h.Do("click Apply");
        // Apply writes the set variable into Default.CATEnv under the host's environment
        // directory.
        Assert.Contains("X=1", File.ReadAllText(Path.Combine(h.EnvDir, "Default.CATEnv")));
    }

    [Fact]
    public void EnvironmentEditorReportsUnsavedAndMissingEnvironment()
    {
        Host h = Make();
        h.Do("open CATJadEnvEditor");
        h.Do("type Name X");
        h.Do("click Set");
        // The environment directory is deleted after Set, so the save below has nowhere to write.
        Directory.Delete(h.EnvDir, true);
        Assert.Contains("Cannot save environment Default", h.Do("click Save"));
        Assert.Contains("Environment Default not found", h.Do("open CATJadEnvEditor"));
    }

    /// A panel whose edit is pending until it hears FlushChanges.
    public class PendingPanel
    {
        public CATOptionPanel _panel;
        /// <summary>
        /// The callback has the (dialog, notification, data) shape used when it is registered by
        /// its method name, and it writes policy 3 through the panel's own setting.
        /// </summary>
        public void onFlush(CATDialog iDialog, CATNotification iNotif, object iData) { CATJDialogPrefs.setTableToolbarDisplayPolicy(_panel.getSetting(), 3); }
    }

    [Fact]
    public void OkSavesPanelEditsPendingUntilFlush()
    {
        Host h = Make();
        h.Do("open CATJadOptions CATJadTablePrefs");
        h.Do("select TruncateCB Truncated");
        PendingPanel p = new PendingPanel { _panel = (CATOptionPanel)h.W("CATJadTablePrefs") };
        p._panel.addCallback(p._panel.getFlushChangesNotification(), p, "onFlush", null);
        h.Do("click OK");
        // OK sends FlushChanges before it saves, so the value written by the callback is the one
        // stored.
        Assert.Equal(3, CATJDialogPrefs.getTableToolbarDisplayPolicy(Setting(h)));
    }

    [Fact]
    public void OnlyTouchedRepositoriesAreSaved()
    {
        Host h = Make();
        h.Do("open CATJadOptions CATJadToolbarPrefs");
        h.Do("click large");
        h.Do("click Apply");
        Assert.True(File.Exists(Repo("CATJadToolbarPrefs")));
        // CATJDialogPrefs was not touched, so Apply writes no file for it.
        Assert.False(File.Exists(Repo("CATJDialogPrefs")));
    }

    [Fact]
    public void EditorShowsEachTypeByName()
    {
        Host h = Make();
        CATSetting s = Setting(h);
        // The byte array is cast through System.Array to sbyte[], which is the value type the
        // editor lists as XML.
        object[] values = { "t", 7, 1.5f, 2.0, (short)3, true, 9L, (sbyte[])(System.Array)System.Text.Encoding.UTF8.GetBytes("<a/>") };
        for (int i = 0; i < values.Length; i++)
            s.setAttribute("All", "A" + i, values[i], 0);
        s.saveRepo("All");
        string page = h.Do("open CATJadSettingEditor Default/admin/All");
        // Each type is shown by its name; the double 2.0 is shown as "2.0".
        string[] shown = { "string | [ ]  | t", "integer | [ ]  | 7", "float | [ ]  | 1.5", "double | [ ]  | 2.0",
            "short | [ ]  | 3", "boolean | [ ]  | true", "long | [ ]  | 9", "XML | [ ]  | <a/>" };
        for (int i = 0; i < shown.Length; i++)
            Assert.Contains(i + " | A" + i + " | " + shown[i] + " |", page);
    }

    [Fact]
    public void DocumentWithOneSlashFails()
    {
        Host h = Make();
        // A document path needs two slashes, as in Default/admin/All; with one, the page fails and
        // shows no table header.
        string page = h.Do("open CATJadSettingEditor Default/Repo");
        Assert.NotEqual(200, h.LastStatus);
        Assert.DoesNotContain("| Name | Type | Lock | Value |", page);
    }

    [Fact]
    public void ForbiddenSettingRefusesDirectSaveAndReset()
    {
        Host h = Make();
        // Both direct calls below are expected to throw CATSettingException instead of writing or
        // resetting the repository.
        var setting = new com.quavanex.catjsystem.catjsyadmin.CATJadOptions.ForbiddenSetting(null, h.Session.getEnv(), true);
        Assert.Throws<CATSettingException>(() => setting.saveRepo("Repo"));
        Assert.Throws<CATSettingException>(() => setting.resetRepo("Repo"));
    }
}
