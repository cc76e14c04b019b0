// Event log administration, query panel and report through the `reporting` servlet, through
// the engine, then the rules they rest on.
using System;
using System.IO;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyeventlog;
using Xunit;

public class EventLogTests
{
    /// <summary>
    /// Today's date in short day/month/year form, which is how the query panel is expected to
    /// display a Date value.
    /// </summary>
    static string Today = DateTime.Now.ToString("d/M/yy");

    /// A host whose event log configuration (extension field Host) lives in a fresh folder; with
    /// iConnected the SQLite store there is set and logging started.
    static Host NewHost(bool iConnected, out string oConfig)
    {
        // Each host gets its own folder for the config and, when connected, its database file. The
        // config declares one extension field, Host, which the tests expect as row 6 of the
        // selection table. Without iConnected, no active or driver line is written, so logging
        // stays off.
        string dir = Path.Combine(Path.GetTempPath(), "evl-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        oConfig = Path.Combine(dir, "eventlog.cfg");
        File.WriteAllText(oConfig, "connection=Main\nfields=Host\n" + (iConnected ? "active=true\ndriver=Data Source=" + Path.Combine(dir, "ev.db") + "\n" : ""));
        // The environment points the event log at this config and sets Host=box1, the value
        // expected in the report's Host column.
        return new Host("CATEventLogConfig=" + oConfig, "Host=box1");
    }

    static Host Query(params string[] iEvents)
    {
        string cfg;
        Host h = NewHost(true, out cfg);
        // Each message becomes an event of thematics Test; a message of err is logged as an error
        // and any other as info, so a Severity = INFO filter drops the err event.
        foreach (string e in iEvents)
            CATEventManager.logEvent(h.Session, "Test", e == "err" ? CATEventThematics.__SEVERITY_ERROR : CATEventThematics.__SEVERITY_INFO, e);
        h.Do("open CATEventLogQueryController");
        return h;
    }

    /// Edits row iRow of the selection table with iValue (typed or picked) and comparator iCmp.
    static string Set(Host h, int iRow, string iValue, string iCmp = "=")
    {
        // Clicking column 1 of a row opens that row for editing, and whichever input is displayed,
        // the enum picker or the text field, decides how the value is entered.
        h.Do("click SelectTable " + iRow + " 1");
        if (h.W("SelectEnum").isDisplayed()) h.Do("select SelectEnum " + iValue); else h.Do("type SelectValue " + iValue);
        h.Do("select SelectComparator " + iCmp);
        return h.Do("click Set");
    }

    static string Report(Host h)
    {
        h.Do("click Query");
        // After Query, the link's text is passed to Host.Do as it stands, so the report comes back
        // as the servlet's text. Carriage returns are removed so that comparisons can use plain
        // newlines.
        return h.Do(h.W("QueryLink").getStateText()).Replace("\r", "");
    }

    [Fact]
    public void AdminSetsDriverStartsTogglesAndSaves()
    {
        string cfg;
        Host h = NewHost(false, out cfg);
        // With no driver set, the admin panel opens with Stop disabled.
        Assert.Contains("Stop \"Stop\" (disabled)", h.Do("open CATEventLogAdmin"));
        string url = "Data Source=" + Path.Combine(Path.GetDirectoryName(cfg), "x.db");
        h.Do("type dbURL " + url);
        h.Do("type dbPassword pw");
        h.Do("click SetDriver");
        // Once SetDriver has stored the URL, Start is expected to disable itself when logging
        // starts.
        Assert.Contains("Start \"Start\" (disabled)", h.Do("click Start"));
        h.Do("tick DefaultStatsActivity");
        // Logging an event of thematics Cmd makes it a row of the thematics table when the admin
        // panel is reopened, and its row key is found by the name in column 0.
        CATEventManager.logEvent(h.Session, "Cmd", CATEventThematics.__SEVERITY_INFO, "x");
        h.Do("open CATEventLogAdmin");
        CATKeyTableModel model = ((CATTable)h.W("ThematicsTable")).getKeyModel();
        string row = Array.Find(model.getAllKeys(), k => model.getCell(k, 0) == "Cmd");
        // Clicking column 2 toggles one flag of that row, and the expected row then shows the
        // first and third flags ticked.
        Assert.Contains(row + " | Cmd | [x] | [ ] | [x] | [ ] |", h.Do("click ThematicsTable " + row + " 2"));
        h.Do("click Save");
        Assert.Contains("Stop \"Stop\" (disabled)", h.Do("click Stop"));
        string saved = File.ReadAllText(cfg);
        // The saved config holds active, connection, driver and fields in this order, with the
        // typed URL as the driver; the password must not be stored there.
        Assert.Contains("active=true\nconnection=Main\ndriver=" + url + "\nfields=Host", saved);
        Assert.DoesNotContain("driver=pw", saved);
        // Ticking DefaultStatsActivity is expected to store default.STATS=false, and the Cmd row
        // is stored as five comma-separated flags.
        Assert.Contains("default.STATS=false", saved);
        Assert.Contains("thematics.Cmd=true,true,false,true,false", saved);
    }

    [Fact]
    public void QueryPanelListsFieldsAndShowsTheLink()
    {
        Host h = Query();
        string page = h.Do("show");
        // The UID field is not offered in the selection table, whose rows run from Date at 0 to
        // the extension field Host at 6.
        Assert.DoesNotContain("UID", page);
        Assert.Contains("0 | [ ] Date | Date | = |  |", page);
        Assert.Contains("6 | [ ] Host | String | = |  |", page);
        Assert.Contains("2 | [ ] Severity | Enum | = | INFO |", Set(h, 2, "INFO"));
        // Severity and Thematics are ticked as filters, all return fields are selected, and then
        // row 5 is unselected again. Thematics has no value yet, so Query answers with an info box
        // instead of a link.
        h.Do("click SelectTable 2 0");
        h.Do("click SelectTable 3 0");
        h.Do("menu ReturnTable SelectAllMI");
        h.Do("click ReturnTable 5 0");
        Assert.Contains("MessageBox INFO: Select Value undefined: Value for parameter [Thematics] is not defined.", h.Do("click Query"));
        // Unticking Thematics leaves only Severity, which has a value, so Query can build the
        // link.
        h.Do("click SelectTable 3 0");
        h.Do("click Query");
        // The link carries only ticked filters that have a value, plus the return fields in row
        // order without the unselected Message.
        Assert.EndsWith("&select.Severity.eq=INFO&format.fields=Date,Time,Severity,Thematics,User,Host", h.W("QueryLink").getStateText());
        Assert.True(h.W("QueryLink").isDisplayed());
        // With no return field left selected, the link is hidden.
        h.Do("menu ReturnTable DeselectAllMI");
        Assert.False(h.W("QueryLink").isDisplayed());
    }

    [Fact]
    public void NoConnectionGivesTheBoxAndUnstacks()
    {
        string cfg;
        Host h = NewHost(false, out cfg);
        string page = h.Do("open CATEventLogQueryController");
        Assert.Contains("EventLog Services not initialized", page);
        // Without a connection, the query command is removed right after its message box, leaving
        // the window with no active command.
        Assert.Null(h.Win().getActiveCommand());
    }

    [Fact]
    public void LinkGivesTheReport()
    {
        Host h = Query("first", "err", "second");
        // The filters are Thematics = Test and Severity = INFO; return fields 0, 2, 5 and 6 are
        // then toggled on, giving the header Date, Severity, Message and Host.
        Set(h, 3, "Test");
        h.Do("click SelectTable 3 0");
        Set(h, 2, "INFO");
        h.Do("click SelectTable 2 0");
        h.Do("click ReturnTable 0 0");
        h.Do("click ReturnTable 2 0");
        h.Do("click ReturnTable 5 0");
        h.Do("click ReturnTable 6 0");
        h.Do("type OutDateFormat yyyy-MM-dd");
        Assert.Equal("Date\tSeverity\tMessage\tHost\n" + DateTime.Now.ToString("yyyy-MM-dd") + "\tINFO\tfirst\tbox1\n"
            + DateTime.Now.ToString("yyyy-MM-dd") + "\tINFO\tsecond\tbox1\n", Report(h));
        // The report request itself must have answered with HTTP 200.
        Assert.Equal(200, h.LastStatus);
    }

    [Fact]
    public void ComparatorsFollowTheColumnType()
    {
        Host h = Query();
        // Date's comparators include the ordering ones, while Time in row 1 is expected to show *=
        // as its current choice.
        Assert.Contains("[*=] [>=] [<=] [>] [<]", h.Do("click SelectTable 0 1"));
        Assert.Contains("SelectComparator \"Comparator\" = [*=]\n", h.Do("click SelectTable 1 1").Replace("\r", ""));
    }

    [Fact]
    public void UntickingDropsTheValue()
    {
        Host h = Query();
        // The value is set first and the row ticked afterwards; unticking then clears the value,
        // so ticking again without one makes Query complain.
        Set(h, 4, "admin");
        h.Do("click SelectTable 4 0");
        Assert.Contains("4 | [x] User | String | = | admin |", h.Do("show"));
        Assert.Contains("4 | [ ] User | String | = |  |", h.Do("click SelectTable 4 0"));
        h.Do("click SelectTable 4 0");
        Assert.Contains("Value for parameter [User] is not defined.", h.Do("click Query"));
    }

    [Fact]
    public void DateValuesParseWithThePatternAndCompareByDay()
    {
        Host h = Query("one");
        // A value that does not parse with the default pattern is refused with a warning box.
        Assert.Contains("MessageBox WARNING: Invalid value: Value [32/x] is not a valid Date for parameter [Date].", Set(h, 0, "32/x"));
        h.Do("click SelectTable 0 1");
        // A pattern typed in SelectFormat parses the value, which the row then shows in the
        // default short form.
        h.Do("type SelectFormat yyyy-MM-dd");
        h.Do("type SelectValue " + DateTime.Now.ToString("yyyy-MM-dd"));
        Assert.Contains("0 | [ ] Date | Date | = | " + Today + " |", h.Do("click Set"));
        h.Do("click SelectTable 0 0");
        Assert.Contains("\tone\t", Report(h));
        // Dates compare by day: the filter > today drops the event logged today, and <= keeps it.
        Set(h, 0, Today, ">");
        Assert.DoesNotContain("\tone\t", Report(h));
        Set(h, 0, Today, "<=");
        Assert.Contains("\tone\t", Report(h));
        Assert.Contains("Value [9:x] is not a valid Time", Set(h, 1, "9:x"));
    }

    [Fact]
    public void FieldsWithoutAMatch()
    {
        Host h = Query("one");
        Set(h, 5, "other");
        h.Do("click SelectTable 5 0");
        // A Message filter with no matching event leaves only the header line.
        Assert.Equal(1, Report(h).Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        ((CATTextField)h.W("SelectField")).setText("Nope");
        Assert.Contains("5 | [x] Message | String | = | other |", h.Do("click Set"));
        Assert.False(h.W("QueryLink").isDisplayed());
    }

    [Fact]
    public void ValueWithAnAmpersandReachesTheReport()
    {
        // Events R and R&D check that the ampersand travels inside the parameter value: only R&D
        // may appear in the report.
        Host h = Query("R", "R&D");
        Set(h, 5, "R&D");
        h.Do("click SelectTable 5 0");
        string report = Report(h);
        Assert.Contains("\tR&D\t", report);
        Assert.DoesNotContain("\tR\t", report);
    }
}
