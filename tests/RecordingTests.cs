// Recording and replay through the engine and the html servlet, as the console does; each test
// records in one session and replays in a fresh one. Then the rules they rest on.
using System;
using System.IO;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem;
using com.quavanex.catjsystem.catjsyadmin;
using com.quavanex.catjsystem.catjsyhttprecord;
using com.quavanex.catjsystem.catjsyodt;
using Xunit;

public class RecordingTests
{
    // A workspace with framework Demo.tst (database Sales and PO file Team in its InputData) and a host whose
    // environment (named iEnv, so that a fresh host can reopen it) lists the ODT init services A and B.
    static Host NewHost(string iEnv, out string oWorkspace)
    {
        // Builds the workspace the wizards walk through: Demo.tst and Other both have IdentityCard
        // folders, but only Demo.tst has FunctionTests, and only Demo.tst is expected in the
        // framework list.
        oWorkspace = Path.Combine(Path.GetTempPath(), "odtws-" + Guid.NewGuid().ToString("N"));
        string input = Path.Combine(oWorkspace, "Demo.tst", "FunctionTests", "InputData");
        Directory.CreateDirectory(Path.Combine(oWorkspace, "Demo.tst", "IdentityCard"));
        Directory.CreateDirectory(Path.Combine(oWorkspace, "Other", "IdentityCard"));
        Directory.CreateDirectory(Path.Combine(input, "PO"));
        Directory.CreateDirectory(Path.Combine(oWorkspace, "Demo.tst", "Demo.mj", "src", "com", "demo"));
        // An empty database zip whose listed name is expected to be Sales, a PO file with the
        // single user admin, and a services file in which A has a description and B has none.
        File.WriteAllText(Path.Combine(input, "Sales.JSYSTEMDB.zip"), "");
        File.WriteAllText(Path.Combine(input, "PO", "Team.xml"), "<PO><User ID=\"u1\" Login=\"admin\" Name=\"Admin\"/></PO>");
        File.WriteAllText(Path.Combine(oWorkspace, "services.txt"), "A=Loads the A data\nB=\n");
        // The caller names the environment so that Replay can build a second host on the same name
        // and services file.
        return new Host(iEnv, new[] { "CATOdtInitServices=" + Path.Combine(oWorkspace, "services.txt") });
    }

    static string Input(string iWorkspace) { return Path.Combine(iWorkspace, "Demo.tst", "FunctionTests", "InputData"); }

    static string Script(string iWorkspace, string iName) { return File.ReadAllText(Path.Combine(iWorkspace, "Demo.tst", "FunctionTests", "TestCases", iName)); }

    // Replays iFile of the input folder with a fresh session of the same environment, as CATJRunOdt does.
    static int Replay(CATIOdt iOdt, string iEnv, string iWorkspace, string iFile, out string oTrace, out Host oFresh)
    {
        // A fresh Host writes the environment file again into a new folder, so the replay runs in
        // a new session and window set but sees the same variables.
        oFresh = new Host(iEnv, new[] { "CATOdtInitServices=" + Path.Combine(iWorkspace, "services.txt") });
        StringWriter trace = new StringWriter();
        // The support object gets the fresh session, the input folder that script file names
        // resolve against, and the writer that collects the trace. These tests treat a return code
        // of 0 as success.
        int rc = iOdt.run(new CATIOdtSupport(oFresh.Session, Input(iWorkspace), trace), new[] { iFile });
        oTrace = trace.ToString();
        return rc;
    }

    // Runs the requests wizard to its end: Next through the pages, ticking the services in the order given.
    static void RequestsWizard(Host h, string iWorkspace, string iName, bool iDatabase, params string[] iServices)
    {
        h.Do("open CATCreateRequestsODT");
        h.Do("type Workspace/Workspace " + iWorkspace);
        // The two Next clicks pass the workspace page and the framework page, where Demo.tst is
        // the only choice.
        h.Do("click Next");
        h.Do("click Next");
        h.Do("type ODTName " + iName);
        if (iDatabase) h.Do("click ODT/Database");
        h.Do("click Next");
        Assert.Equal("Environment", ((CATWizard)h.W("Wizard")).getPosition());
        // Each tick toggles a service, and the script lists services in the order of their last
        // tick.
        foreach (string s in iServices) h.Do("tick EnvTable " + s);
        h.Do("click Next");
        // The Database page comes only when its box was ticked; after Finish, one more Next ends
        // the wizard and starts recording.
        if (iDatabase) { h.Do("select ComboBox2 Sales"); h.Do("click Next"); }
        Assert.Equal("Finish", ((CATWizard)h.W("Wizard")).getPosition());
        h.Do("click Next");
    }

    [Fact]
    public void CreateODTWritesScriptRecordsAndReplays()
    {
        // Each test uses a unique environment name, since the fresh replay host reopens the
        // environment by that name.
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        h.Do("open CreateODT2");
        h.Do("type Workspace/Workspace " + ws);
        h.Do("click Next");
        Assert.Equal(new[] { "Demo.tst" }, ((CATComboBox)h.W("FrameworkList")).getItems());
        h.Do("click Next");
        h.Do("type ODTName t1.sh");
        // The Database and PO boxes each add a page after Environment.
        h.Do("click ODT/Database");
        h.Do("click ODT/PO");
        h.Do("click Next");
        // JDR mode skips the Module and Package pages.
        Assert.Equal("Environment", ((CATWizard)h.W("Wizard")).getPosition());
        // Ticking B shows A's description in the services table; B is ticked before A, and the
        // script lists them as B,A.
        Assert.Contains("Loads the A data", h.Do("tick EnvTable B"));
        h.Do("tick EnvTable A");
        h.Do("click Next");
        Assert.Equal(new[] { "Sales" }, ((CATComboBox)h.W("DatabaseDriver")).getItems());
        h.Do("click Next");
        // Team, the only PO file, is preselected.
        Assert.Equal("Team", ((CATComboBox)h.W("POComboBox")).getSelection());
        h.Do("click Next");
        h.Do("click Next");
        string sh = Script(ws, "t1.sh");
        // The script copies the chosen PO file into place and runs the replay with the services,
        // the full database file name and the user. The session is switched to that PO file
        // straight away.
        Assert.Contains("cp -rp $ADL_ODT_IN/PO/Team.xml $ADL_ODT_TMP/po.xml\n", sh);
        Assert.Contains("CATJRunOdt -DODTEnv=B,A -DdatabaseName=Sales.JSYSTEMDB.zip -Duser=admin com.quavanex.catjdialog.CATReplay t1.jdr\n", sh);
        Assert.Equal(Path.Combine(Input(ws), "PO", "Team.xml"), h.Session.getEnv().getValue("CATPOFile", null));
        // The control opens in a new window and records the wizard's window.
        h.Window = "Window1";
        // Picking CATJadEnvList in the control's Commands list opens it in Main, the recorded
        // window.
        Assert.Contains("ODTControl [Main]", h.Do("pick Commands CATJadEnvList"));
        h.Window = "Main";
        Assert.Contains("CATJadEnvEditor [" + env + "]", h.Do("pick Content " + env));
        h.Window = "Window1";
        h.Do("click Check");
        h.Do("click Stop");
        string jdr = File.ReadAllText(Path.Combine(Input(ws), "t1.jdr"));
        Assert.Contains("Activate \"Main\" \"CATJadEnvList\" \"\"\n", jdr);
        // The row pick is recorded as a CellSelect event whose key is the environment name with |0
        // appended.
        Assert.Contains("Event \"/Main/CATJadEnvList/Content\" \"CellSelect\" \"" + env + "|0\"\n", jdr);
        Assert.Contains("Check \"/Main/CATJadEnvEditor/", jdr);
        string trace;
        Host fresh;
        // Replaying in a fresh session must end with the editor active, as it was in the recorded
        // session.
        Assert.Equal(0, Replay(new CATReplay(), env, ws, "t1.jdr", out trace, out fresh));
        Assert.Contains(" OK", trace);
        Assert.Equal("CATJadEnvEditor", fresh.Win().getActiveCommand().getName());
    }

    [Fact]
    public void RequestsWizardWritesScriptAndRecordsRequests()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        RequestsWizard(h, ws, "r1", false, "A");
        Assert.Contains("CATJRunOdt -DODTEnv=A com.quavanex.catjsystem.catjsyadmin.CATRequestsReplay r1.script\n", Script(ws, "r1.sh"));
        // Finishing the wizard leaves a requests record attached to the session.
        Assert.NotNull(CATRequestsRecord.get(h.Session));
        h.Do("open CATJadEnvList");
        h.Do("pick Content " + env);
        h.Window = "Window1";
        // The requests control is expected in Window1, watching Main.
        Assert.Contains("ODTRequestsControl [Main]", h.Do("show"));
        h.Do("click Stop");
        string trace;
        Host fresh;
        Assert.Equal(0, Replay(new CATRequestsReplay(), env, ws, "r1.script", out trace, out fresh));
        Assert.Equal("CATJadEnvEditor", fresh.Win().getActiveCommand().getName());
    }

    [Fact]
    public void RecordControlStartsCommandsCommentsChecksAndStops()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // Main is shown first so that its command window exists when Win looks it up, and a record
        // writing c.jdr is then attached to it directly, without the wizard.
        h.Do("show");
        h.Win()._internalSetRecordSupport(new CATRecord(new java.io.File(Path.Combine(Input(ws), "c.jdr")), false, false, false));
        h.Window = "Control";
        h.Do("open ODTControl Main");
        h.Do("pick Commands CATJadEnvList");
        h.Do("type CommentArea first step");
        // Comment writes the typed text as a # line and empties the area.
        h.Do("click Comment");
        Assert.Equal("", ((CATTextField)h.W("CommentArea")).getText());
        // A window opened now joins the record.
        h.Window = "Other";
        h.Do("open CATJadEnvEditor " + env);
        h.Window = "Main";
        h.Do("pick Content " + env);
        h.Window = "Control";
        h.Do("click Check");
        // Stop closes the control, leaving its window empty, and removes the record from Main.
        Assert.Contains("(empty)", h.Do("click Stop"));
        Assert.Null(CATSessionManager.getSessionManager(h.Session).getCommandWindow("Main").getRecordSupport());
        string jdr = File.ReadAllText(Path.Combine(Input(ws), "c.jdr"));
        // The file opens with NewSessionManager, then the activation, then the comment.
        Assert.Contains("NewSessionManager\nActivate \"Main\" \"CATJadEnvList\" \"\"\n# first step\n", jdr);
        Assert.Contains("Activate \"Other\" \"CATJadEnvEditor\" \"" + env + "\"\n", jdr);
        // Check from the control records a full command check of the watched window, including the
        // table's selection.
        Assert.Contains("# Full command check\nCheck \"/Main/CATJadEnvList/Content\" \"selected " + env + "\"\n", jdr);
        string trace;
        Host fresh;
        Assert.Equal(0, Replay(new CATReplay(), env, ws, "c.jdr", out trace, out fresh));
        // Comments in the script are echoed into the replay trace.
        Assert.Contains("# first step", trace);
    }

    [Fact]
    public void PortalControlTogglesWindowsChecksAndStops()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // Four windows are created, and the portal control is expected to list only P1 and P2 as
        // windows it can record.
        foreach (string w in new[] { "Main", "STACK", "P1", "P2" }) { h.Window = w; h.Do("show"); }
        h.Window = "P1";
        h.Do("open CATJadEnvList");
        h.Window = "Main";
        h.Win()._internalSetRecordSupport(new CATRecord(new java.io.File(Path.Combine(Input(ws), "p.jdr")), false, false, false));
        h.Window = "Control";
        Assert.Contains("Record Portlets", h.Do("open ODTPortalControl Main"));
        Assert.Equal(new[] { "P1", "P2" }, h.Rows("DocMgrs"));
        // P1 is ticked into the record, while P2 is ticked and then unticked, so it has no record
        // support and nothing of it reaches the file.
        h.Do("tick DocMgrs P1");
        h.Do("tick DocMgrs P2");
        h.Do("tick DocMgrs P2");
        Assert.Null(CATSessionManager.getSessionManager(h.Session).getCommandWindow("P2").getRecordSupport());
        h.Window = "P1";
        h.Do("pick Content " + env);
        h.Window = "Control";
        h.Do("click Check");
        h.Do("click Stop");
        string jdr = File.ReadAllText(Path.Combine(Input(ws), "p.jdr"));
        // A portal record starts with NewStackerSessionManager and activates with null instead of
        // an empty string.
        Assert.Contains("NewStackerSessionManager\nActivate \"P1\" \"CATJadEnvList\" null\n", jdr);
        Assert.Contains("# Full command check of Manager P1\n", jdr);
        Assert.DoesNotContain("P2", jdr);
        string trace;
        Host fresh;
        Assert.Equal(0, Replay(new CATReplay(), env, ws, "p.jdr", out trace, out fresh));
        // The replayed pick happened in P1, so the editor is checked in that window.
        fresh.Window = "P1";
        Assert.Equal("CATJadEnvEditor", fresh.Win().getActiveCommand().getName());
    }

    // Runs CreateODT2 in JDR mode to its end, clicking the ODT page's buttons in the order given; the wizard's
    // window (Main) then records into InputData/<iName>.jdr.
    static void JdrWizard(Host h, string iWorkspace, string iName, params string[] iClicks)
    {
        h.Do("open CreateODT2");
        h.Do("type Workspace/Workspace " + iWorkspace);
        h.Do("click Next");
        h.Do("click Next");
        h.Do("type ODTName " + iName);
        foreach (string c in iClicks) h.Do("click ODT/" + c);
        // Without the Database and PO pages, three Next clicks cover Environment, with no services
        // ticked, then Finish, then the start of recording.
        for (int i = 0; i < 3; i++) h.Do("click Next");
    }

    [Fact]
    public void RunButtonsExcludeEachOther()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // Remote and Local exclude each other, so whichever is clicked last wins; only the remote
        // choice adds a SetOdtParam TYPE=WAS line.
        JdrWizard(h, ws, "g1", "Remote", "Local");
        Assert.DoesNotContain("SetOdtParam", Script(ws, "g1.sh"));
        JdrWizard(h, ws, "g2", "Local", "Remote");
        Assert.Contains("SetOdtParam TYPE=WAS", Script(ws, "g2.sh"));
    }

    [Fact]
    public void CloseIsRecordedAndReplayed()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        JdrWizard(h, ws, "u1");
        h.Do("open CATJadEnvList");
        h.Do("pick Content " + env);
        // unstack closes the editor in Main, the recording writes an Unstack line, and the list
        // can be picked again.
        h.Do("unstack");
        Assert.Contains("CATJadEnvEditor [" + env + "]", h.Do("pick Content " + env));
        h.Window = "Window1";
        h.Do("click Stop");
        Assert.Contains("Unstack \"Main\"\n", File.ReadAllText(Path.Combine(Input(ws), "u1.jdr")));
        string trace;
        Host fresh;
        Assert.Equal(0, Replay(new CATReplay(), env, ws, "u1.jdr", out trace, out fresh));
        Assert.Equal("CATJadEnvEditor", fresh.Win().getActiveCommand().getName());
    }

    [Fact]
    public void JdrPathsAndValuesKeptInSeparateFiles()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // With both Extern options, widget paths and keys are written as W1/K1 references,
        // resolved in .paths and .keys files next to the .jdr.
        JdrWizard(h, ws, "x1", "ExternWidgetPaths", "ExternKeys");
        h.Do("open CATJadEnvList");
        h.Do("pick Content " + env);
        h.Window = "Window1";
        h.Do("click Stop");
        string jdr = File.ReadAllText(Path.Combine(Input(ws), "x1.jdr"));
        Assert.Contains("Event path(\"W1\") \"CellSelect\" key(\"K1\")\n", jdr);
        Assert.Contains("W1=/Main/CATJadEnvList/Content\n", File.ReadAllText(Path.Combine(Input(ws), "x1.paths")));
        Assert.Contains("K1=" + env + "|0\n", File.ReadAllText(Path.Combine(Input(ws), "x1.keys")));
        string trace;
        Host fresh;
        Assert.Equal(0, Replay(new CATReplay(), env, ws, "x1.jdr", out trace, out fresh));
        Assert.Equal("CATJadEnvEditor", fresh.Win().getActiveCommand().getName());
    }

    [Fact]
    public void RequestsControlCommentsAndStops()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // The record attaches itself to the session when built, since the control later finds it
        // without being given it. The checker gets the control's window name.
        new CATRequestsRecord(h.Session, new java.io.File(Path.Combine(Input(ws), "q.script")), true, new CATCreateRequestsODT.RecordChecker("Control", null));
        h.Window = "Control";
        h.Do("open ODTRequestsControl Main");
        h.Window = "Main";
        h.Do("open CATJadEnvList");
        h.Window = "Control";
        h.Do("type CommentArea list opened");
        h.Do("click Comment");
        Assert.Contains("(empty)", h.Do("click Stop"));
        Assert.Null(CATRequestsRecord.get(h.Session));
        // With no record left, Stop still closes the control.
        h.Do("open ODTRequestsControl Main");
        Assert.Contains("(empty)", h.Do("click Stop"));
        string script = File.ReadAllText(Path.Combine(Input(ws), "q.script"));
        // Requests are numbered R1 onward, and their parameters are stored as lines of a separate
        // .requests file; comments become Trace calls.
        Assert.Contains("requests = LoadRequests(\"q.requests\")\nSendRequest(\"html\", \"/Main\", requests.get(\"R1\"))\nTrace(\"list opened\")\n", script);
        Assert.Contains("R1.p0=JdgFrame=Main\n", File.ReadAllText(Path.Combine(Input(ws), "q.requests")));
        string trace;
        Host fresh;
        Assert.Equal(0, Replay(new CATRequestsReplay(), env, ws, "q.script", out trace, out fresh));
        // Trace calls show up in the replay trace marked ##Script##.
        Assert.Contains("##Script## list opened", trace);
    }

    [Fact]
    public void RequestsReplayTracesEachRequestAndCountsFailures()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        CATRequestsRecord rec = new CATRequestsRecord(h.Session, new java.io.File(Path.Combine(Input(ws), "s.script")), true, null);
        h.Do("open CATJadEnvList");
        // A click on a widget that does not exist becomes the second request, which is expected to
        // fail with status 404 on replay.
        h.Do("click Nothing");
        // Closing the record writes the script, so it can be edited below.
        rec.close();
        // The console sends no User-Agent; a browser's record starts with this line.
        string script = Path.Combine(Input(ws), "s.script");
        File.WriteAllText(script, "SetUserAgent(\"Agent/1.0\")\n" + File.ReadAllText(script));
        string trace;
        Host fresh;
        // The return code counts failed requests, here one.
        Assert.Equal(1, Replay(new CATRequestsReplay(), env, ws, "s.script", out trace, out fresh));
        Assert.Contains("## User Agent: [Agent/1.0]", trace);
        Assert.Contains("## Request 'R1': generate page for [html/Main]\n   OK", trace.Replace("\r", ""));
        Assert.Contains("## Request 'R2': generate page for [html/Main]\n   Error, HTTP Status code is 404", trace.Replace("\r", ""));
        Assert.Equal("CATJadEnvList", fresh.Win().getActiveCommand().getName());
    }

    // A replay written as a subclass: opens the list, then looks its widgets up by path.
    class ListReplay : CATJavaReqReplay
    {
        /// <summary>
        /// WidgetPath is looked up after R1 is sent; Hide makes the table invisible first, and
        /// Displayed picks the search that also requires the widget to be visible. A widget that is
        /// found but is not a table ends the run with 5.
        /// </summary>
        public string WidgetPath = "/Main/CATJadEnvList/Content";
        public bool Displayed = true, Hide;
        public override void replay()
        {
            RequestsTable t = LoadRequests("j.requests");
            SendRequest("html", "/Main", t.get("R1"));
            if (Hide) searchWidget("/Main/CATJadEnvList/Content").setVisibility(false);
            CATDialog w = Displayed ? searchDisplayedWidget(WidgetPath) : searchWidget(WidgetPath);
            if (!(w is CATTable)) exit(5, "not a table");
        }
    }

    static int JavaReplay(ListReplay iReplay, out string oTrace)
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // The record is closed right after one request, so j.requests holds only the opening of
        // the list, which the subclass loads itself.
        CATRequestsRecord rec = new CATRequestsRecord(h.Session, new java.io.File(Path.Combine(Input(ws), "j.script")), true, null);
        h.Do("open CATJadEnvList");
        rec.close();
        Host fresh = new Host(env, new[] { "CATOdtInitServices=" + Path.Combine(ws, "services.txt") });
        StringWriter trace = new StringWriter();
        // No file names are passed, because the subclass's replay method is the whole script.
        int rc = iReplay.run(new CATIOdtSupport(fresh.Session, Input(ws), trace), new string[0]);
        oTrace = trace.ToString();
        return rc;
    }

    [Fact]
    public void JavaReplayRunsSubclassAndFindsWidgets()
    {
        string trace;
        Assert.Equal(0, JavaReplay(new ListReplay(), out trace));
        Assert.Contains("   OK", trace);
    }

    [Fact]
    public void MissingOrHiddenWidgetEndsWithItsCode()
    {
        string trace;
        // A missing widget and a hidden one both end the run with code 2 and their message.
        Assert.Equal(2, JavaReplay(new ListReplay { WidgetPath = "/Main/CATJadEnvList/Nope" }, out trace));
        Assert.Contains("Widget [Nope] not found in [/Main/CATJadEnvList]", trace);
        Assert.Equal(2, JavaReplay(new ListReplay { Hide = true }, out trace));
        Assert.Contains("is not visibile", trace);
        // The plain search accepts a hidden widget, so this run succeeds.
        Assert.Equal(0, JavaReplay(new ListReplay { Displayed = false, Hide = true }, out trace));
    }

    // A missing workspace, a framework with no FunctionTests folder yet, and a module with no src folder: the pages list nothing.
    [Fact]
    public void PagesOfANewFrameworkListNothing()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // New.tst has an IdentityCard but no FunctionTests folder, and its module New.mj has no
        // src folder.
        Directory.CreateDirectory(Path.Combine(ws, "New.tst", "IdentityCard"));
        Directory.CreateDirectory(Path.Combine(ws, "New.tst", "New.mj"));
        foreach (string wizard in new[] { "CATCreateRequestsODT", "CreateODT2" })
        {
            h.Do("open " + wizard);
            // A workspace path that does not exist keeps the wizard on the Framework page with a
            // normal 200 answer.
            h.Do("type Workspace/Workspace " + ws + "/none");
            h.Do("click Next");
            Assert.Equal("Framework 200", ((CATWizard)h.W("Wizard")).getPosition() + " " + h.LastStatus);
            h.Do("click Previous");
            h.Do("type Workspace/Workspace " + ws);
            h.Do("click Next");
            h.Do("select FrameworkList New.tst");
            h.Do("click Next");
            h.Do("click ODT/Database");
            h.Do("click ODT/PO");
            h.Do("click Next");
            // The Database and PO pages must open with status 200 even though they have nothing to
            // list.
            foreach (string page in new[] { "Database", "PO" })
            {
                h.Do("click Next");
                Assert.Equal(page + " 200", ((CATWizard)h.W("Wizard")).getPosition() + " " + h.LastStatus);
            }
            Assert.Empty(((CATComboBox)h.W("POComboBox")).getItems());
        }
        // Three Previous clicks return to the page with the Modes choice. In Java Program mode,
        // the Module and Package pages follow, and Package must open even with no src folder.
        h.Do("click Previous");
        h.Do("click Previous");
        h.Do("click Previous");
        h.Do("select Modes Java Program");
        h.Do("click Next");
        h.Do("click Next");
        Assert.Equal("Package 200", ((CATWizard)h.W("Wizard")).getPosition() + " " + h.LastStatus);
    }

    // With the PO box unchecked, the session keeps its own people while it records.
    [Fact]
    public void UncheckedPOKeepsTheSessionPeople()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // The session already uses the Team PO file, and with the PO box left unchecked neither
        // wizard replaces it, so admin is still found.
        h.Session.getEnv().setValue("CATPOFile", Path.Combine(Input(ws), "PO", "Team.xml"));
        JdrWizard(h, ws, "p1");
        Assert.NotNull(h.Session.getPO().getUserFromLogin("admin"));
        RequestsWizard(h, ws, "p2", false);
        Assert.NotNull(h.Session.getPO().getUserFromLogin("admin"));
        // The requests record left by the second wizard is closed explicitly.
        CATRequestsRecord.get(h.Session).close();
    }

    [Fact]
    public void ShStrippedServicesInClickOrderAndDatabaseSuffixRestored()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        // The ticks B, A, B, B leave B ticked last, so the script lists A,B. The .sh is dropped
        // from the name for the .script file, and the database file gets its .JSYSTEMDB.zip suffix
        // back.
        RequestsWizard(h, ws, "t2.sh", true, "B", "A", "B", "B");
        Assert.Contains("CATJRunOdt -DODTEnv=A,B -DdatabaseName=Sales.JSYSTEMDB.zip com.quavanex.catjsystem.catjsyadmin.CATRequestsReplay t2.script\n", Script(ws, "t2.sh"));
        Assert.True(File.Exists(Path.Combine(Input(ws), "t2.script")));
        CATRequestsRecord.get(h.Session).close();
    }

    [Fact]
    public void ControlFrameRequestsAreLeftOut()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        Host h = NewHost(env, out ws);
        RequestsWizard(h, ws, "t3", false);
        h.Window = "Window1";
        // The comment is typed in the control window Window1. That window's requests are not
        // recorded, so the script holds the trace followed only by Main's request.
        h.Do("type CommentArea note");
        h.Do("click Comment");
        h.Window = "Main";
        h.Do("show");
        h.Window = "Window1";
        h.Do("click Stop");
        string script = File.ReadAllText(Path.Combine(Input(ws), "t3.script"));
        Assert.DoesNotContain("Window1", script);
        Assert.Contains("Trace(\"note\")\nSendRequest(\"html\", \"/Main\", requests.get(\"R1\"))\n", script);
    }

    // Script lines written by hand: parameters after '?', a request missing from the table, a redirect.
    public class RedirectServlet : CATServletManager.CATIServlet
    {
        /// <summary>
        /// Answers every request with a redirect to the html servlet, so that the script can check
        /// how replay reports a redirect.
        /// </summary>
        public string getName() { return "odtredirect"; }
        public void service(com.quavanex.catjsystem.catjsyprocess.CATSession iSession, string iPathInfo, CATServletRequest iRequest) { iRequest.sendRedirect("/html/Main"); }
    }

    [Fact]
    public void ParametersAfterQuestionMarkMissingRequestAndRedirect()
    {
        string env = "Odt" + Guid.NewGuid().ToString("N"), ws;
        NewHost(env, out ws);
        // R1 carries only the frame parameter, and the command to open comes from the query string
        // after the ? in the path.
        File.WriteAllText(Path.Combine(Input(ws), "h.requests"), "R1.p0=JdgFrame=Main\n");
        File.WriteAllText(Path.Combine(Input(ws), "h.script"),
            "requests = LoadRequests(\"h.requests\")\n" +
            "SendRequest(\"html\", \"/Main?do=open&cmd=CATJadEnvList\", requests.get(\"R1\"))\n" +
            "SendRequest(\"html\", \"/Main\", requests.get(\"R7\"))\n" +
            "SendRequest(\"odtredirect\", \"/x\", null)\n");
        string trace;
        Host fresh;
        // Neither the missing R7 nor the redirect counts as a failure: R7 is named in the trace,
        // and the redirect appears only as a warning.
        Assert.Equal(0, Replay(new CATRequestsReplay(), env, ws, "h.script", out trace, out fresh));
        Assert.Equal("CATJadEnvList", fresh.Win().getActiveCommand().getName());
        Assert.Contains("## Request 'R7'", trace);
        Assert.Contains("Warning: HTTP redirection to /html/Main", trace);
    }
}
