// ACL editor and security administration through the engine, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyadmin;
using Xunit;

public class SecurityTests
{
    /// A host whose environment names its own people data, settings and two more commands.
    static Host NewHost()
    {
        // Each host gets its own directory under the temp path, named from a new GUID, so tests
        // never read each other's catalog, people or command files.
        string dir = Path.Combine(Path.GetTempPath(), "sec-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "resources", "msgcatalog"));
        // The catalog maps the role name Auditors to the display text Reviewers, which lets
        // TranslatedRoleIsKeptUnderItsName tell the shown label from the stored role name.
        File.WriteAllText(Path.Combine(dir, "resources", "msgcatalog", "CATJadSecurity.CATNls"), "Auditors = \"Reviewers\";");
        // Group g:staff has u:jdoe as its only member and asmith belongs to no group, so a grant
        // to g:staff reaches jdoe but never asmith.
        File.WriteAllText(Path.Combine(dir, "PO.xml"), "<PO><Group ID=\"g:staff\" Name=\"Staff\"/>"
            + "<User ID=\"u:jdoe\" Login=\"jdoe\" Name=\"John Doe\" Groups=\"g:staff\"/>"
            + "<User ID=\"u:asmith\" Login=\"asmith\" Name=\"Ann Smith\"/></PO>");
        // CmdA's dialog has the same name as the command but CmdB's dialog is DlgB, so a test can
        // tell whether a lookup goes by command name or by dialog name.
        File.WriteAllText(Path.Combine(dir, "resources", "CATJdgCmdDesc.xml"), "<CommandDescriptions>"
            + "<Command Name=\"CmdA\" XMLDlg=\"CmdA\"><Title>Command A</Title></Command>"
            + "<Command Name=\"CmdB\" XMLDlg=\"DlgB\"><Title>Command B</Title></Command></CommandDescriptions>");
        // CATInstallPath lists Host.Root and then the temp directory, joined with the platform
        // path separator, so the resources written above are found along with the shared ones.
        return new Host("Sec" + Guid.NewGuid().ToString("N"), new[] { "CATPOFile=" + Path.Combine(dir, "PO.xml"),
            "CATSettingPath=" + Path.Combine(dir, "settings"), "CATInstallPath=" + Host.Root + Path.PathSeparator + dir });
    }

    /// The cells of a command's row of the matrix as the page shows them (cell 0 is the key).
    static string[] Row(string iPage, string iCommand)
    {
        // Leading spaces and '>' are stripped before matching "CmdA |", so a marked row is still
        // found; First throws if no row matches, and the trimmed cells keep the key at index 0.
        return iPage.Split('\n').First(l => l.TrimStart(' ', '>').StartsWith(iCommand + " |")).Split('|').Select(c => c.Trim()).ToArray();
    }

    /// <summary>
    /// The named widget must be a CATTable, or the cast throws.
    /// </summary>
    static string[] Keys(Host h, string iTable) { return ((CATTable)h.W(iTable)).getKeyModel().getAllKeys(); }

    /// <summary>
    /// Roles are created in argument order; with no arguments the security page opens with no roles
    /// at all.
    /// </summary>
    static Host Security(params string[] iRoles)
    {
        Host h = NewHost();
        h.Do("open CATJadSecurity");
        foreach (string r in iRoles) { h.Do("type NewRole " + r); h.Do("click CreateRole"); }
        return h;
    }

    /// <summary>
    /// The identity may be a login such as asmith, which is stored as u:asmith, or a group id such
    /// as g:staff, which is kept as typed.
    /// </summary>
    static void Grant(Host h, string iRole, string iIdentity)
    {
        h.Do("pick Roles " + iRole);
        h.Do("type sid " + iIdentity);
        h.Do("click Add");
    }

    /// <summary>
    /// One Audit click fills both result tables, so a caller may read AuditResultCommands right
    /// after asking for AuditResultRoles.
    /// </summary>
    static string[] Audit(Host h, string iLogin, string iTable)
    {
        h.Do("type User " + iLogin);
        h.Do("click Audit");
        return Keys(h, iTable);
    }

    [Fact]
    public void AclEditorAddsRemovesAndChangesPrivileges()
    {
        Host h = NewHost();
        Assert.Contains("[Full control]", h.Do("open ACLEditor"));
        // Entry keys are "<id>;<privilege>", so a login is resolved to its u: id while a group id
        // is listed as typed.
        h.Do("select st Read");
        h.Do("type sid jdoe");
        Assert.Contains("u:jdoe;Read | John Doe | Read |", h.Do("click Add"));
        h.Do("type sid g:staff");
        Assert.Contains("g:staff;Read | g:staff | Read |", h.Do("click Add"));
        h.Do("type sid nobody");
        // An unknown login yields an error message box and adds no entry.
        Assert.Contains("MessageBox ERROR: Unknown user: User [nobody] not found", h.Do("click Add"));
        ((CATACLEditor)h.Win().getActiveCommand()).setTokens(new[] { CATSecurityToken.get("Read"), CATSecurityToken.get("Write") });
        Assert.Contains("u:jdoe;Write | John Doe | Write |", h.Do("menu list Write u:jdoe;Read"));
        h.Do("menu list Remove u:jdoe;Write");
        Assert.Equal(new[] { "g:staff;Read" }, Keys(h, "list"));
    }

    [Fact]
    public void RolesMatrixAndAudit()
    {
        Host h = Security("Editors", "Default");
        // The ACL frame stays hidden until a role is picked.
        Assert.False(h.W("ACLFrame").isDisplayed());
        Assert.Contains("CATWebPartFrame ACLFrame \"Editors\"", h.Do("pick Roles Editors"));
        Grant(h, "Editors", "asmith");
        h.Do("pick Roles Default");
        // Each role keeps its own list, and entries added through Grant carry the privilege
        // Access.
        Assert.Empty(Keys(h, "list"));
        h.Do("pick Roles Editors");
        Assert.Equal(new[] { "u:asmith;Access" }, Keys(h, "list"));
        // Minus one turns a cell index into the column number that tick expects, because cell 0 is
        // the key; for example, cell 3 gives column 2.
        int col = Array.IndexOf(Row(h.Do("show"), "CmdA"), "[ ] Editors") - 1;
        Assert.Contains("[x] Editors", Row(h.Do("tick PortletsMatrix CmdA " + col), "CmdA"));
        Assert.Equal(new[] { "Editors" }, Audit(h, "asmith", "AuditResultRoles"));
        Assert.Contains("CmdA", Keys(h, "AuditResultCommands"));
        Assert.Empty(Audit(h, "jdoe", "AuditResultRoles"));
        Assert.DoesNotContain("CmdA", Keys(h, "AuditResultCommands"));
        h.Do("type User nobody");
        Assert.Contains("MessageBox ERROR: Unknown user: User [nobody] not found", h.Do("click Audit"));
        // Removing the role drops its column from the matrix and its key from Roles, and the frame
        // hides again because the picked role no longer exists.
        Assert.DoesNotContain(Row(h.Do("menu Roles RemoveRole Editors"), "CmdA"), c => c.EndsWith("Editors"));
        Assert.Equal(new[] { "Default" }, Keys(h, "Roles"));
        Assert.False(h.W("ACLFrame").isDisplayed());
    }

    [Fact]
    public void GroupEntryGrantsItsMembers()
    {
        Host h = Security("Editors");
        Grant(h, "Editors", "g:staff");
        Assert.Equal(new[] { "g:staff;Access" }, Keys(h, "list"));
        Assert.Equal(new[] { "Editors" }, Audit(h, "jdoe", "AuditResultRoles"));
        Assert.Empty(Audit(h, "asmith", "AuditResultRoles"));
        h.Do("menu list Remove g:staff;Access");
        Assert.Empty(Keys(h, "list"));
        // With the group entry gone, jdoe matches no role.
        Assert.Empty(Audit(h, "jdoe", "AuditResultRoles"));
    }

    [Fact]
    public void TranslatedRoleIsKeptUnderItsName()
    {
        Host h = Security("Auditors");
        // The frame shows the catalog text Reviewers, but the audit still reports the stored name
        // Auditors.
        Assert.Contains("CATWebPartFrame ACLFrame \"Reviewers\"", h.Do("pick Roles Auditors"));
        Grant(h, "Auditors", "asmith");
        Assert.Equal(new[] { "Auditors" }, Audit(h, "asmith", "AuditResultRoles"));
        int col = Array.IndexOf(Row(h.Do("show"), "CmdA"), "[ ] Reviewers") - 1;
        h.Do("tick PortletsMatrix CmdA " + col);
        Assert.DoesNotContain("CmdA", Audit(h, "jdoe", "AuditResultCommands"));
    }

    [Fact]
    public void PrivilegeIsReplacedNotAdded()
    {
        Host h = NewHost();
        h.Do("open ACLEditor");
        foreach (string id in new[] { "jdoe", "g:staff" })
        {
            h.Do("type sid " + id);
            h.Do("select st Read");
            h.Do("click Add");
            h.Do("select st Write");
            h.Do("click Add");
        }
        // A second Add for the same identity replaces its privilege in place, so the list keeps
        // the order of the first adds.
        Assert.Equal(new[] { "u:jdoe;Write", "g:staff;Write" }, Keys(h, "list"));
    }

    [Fact]
    public void RoleWithoutAclIsOpenToAll()
    {
        Host h = Security("Editors", "Default");
        Grant(h, "Default", "asmith");
        Grant(h, "Editors", "asmith");
        // The assertions treat column 3 as Editors' column here: jdoe loses CmdB, then gets it
        // back once Editors, the role that has no ACL left, is removed.
        h.Do("tick PortletsMatrix CmdB 3");
        Assert.DoesNotContain("CmdB", Audit(h, "jdoe", "AuditResultCommands"));
        h.Do("menu Roles RemoveRole Editors");
        Assert.Contains("CmdB", Audit(h, "jdoe", "AuditResultCommands"));
    }

    /// A description click stores nothing, Everyone stores no role (so Default's list
    /// rules), and the audit reads the role stored under the command's name (CmdB's layout is DlgB).
    [Fact]
    public void MatrixStoresItsCheckColumnsRoleForTheAudit()
    {
        Host h = Security("Default", "Editors");
        Grant(h, "Default", "asmith");
        Grant(h, "Editors", "jdoe");
        h.Do("tick PortletsMatrix CmdA 4");
        // Clicking column 1, the description, stores nothing, and the row still shows the Editors
        // tick made before it.
        Assert.Contains("[x] Editors", Row(h.Do("click PortletsMatrix CmdA 1"), "CmdA"));
        h.Do("tick PortletsMatrix CmdA 2");
        h.Do("tick PortletsMatrix CmdB 4");
        // CmdA's Everyone tick leaves it under Default, whose list holds only asmith, and CmdB
        // needs Editors, which holds jdoe, so only CmdB is listed.
        Assert.Equal(new[] { "CmdB" }, Audit(h, "jdoe", "AuditResultCommands"));
    }

    [Fact]
    public void CommandWithoutRoleFallsBackToDefault()
    {
        Host h = Security();
        // With no roles at all, CmdA is open to everyone.
        Assert.Contains("CmdA", Audit(h, "jdoe", "AuditResultCommands"));
        h.Do("type NewRole Default");
        h.Do("click CreateRole");
        Grant(h, "Default", "asmith");
        // Once a Default role exists, a command with no role follows Default's list, which holds
        // asmith only.
        Assert.DoesNotContain("CmdA", Audit(h, "jdoe", "AuditResultCommands"));
        Assert.Contains("CmdA", Audit(h, "asmith", "AuditResultCommands"));
    }
}
