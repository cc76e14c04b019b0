// Portal configuration panel and generation result, through the engine as the console does.
using System.IO;
using com.quavanex.catjdialog;
using Xunit;

public class PortalTests
{
    /// <summary>
    /// Writes the workplace data file with the server settings and one "name|name help" Workplace
    /// line per name, then opens the configuration panel on it.
    /// </summary>
    static Host Portal(out string oData, params string[] iWorkplaces)
    {
        oData = Path.Combine(Path.GetTempPath(), "wkp-" + System.Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllLines(oData, new[] { "AppServer=apps", "AppPort=9080", "AppURLRoot=/apps", "WPSServer=portal", "WPSUser=wpsadmin" });
        foreach (string w in iWorkplaces) File.AppendAllText(oData, "Workplace=" + w + "|" + w + " help\n");
        return Open(oData);
    }

    static Host Open(string iData)
    {
        // A plain Host, lacking these two variables, gets PortalConfig refused as disabled, as the
        // first test checks.
        Host h = new Host("CATEnableIFrame=1", "CATWorkplaceData=" + iData);
        h.Do("open PortalConfig");
        return h;
    }

    static string Text(Host h, string iField) { return ((CATTextField)h.W(iField)).getText(); }

    [Fact]
    public void DeploysSelectedWorkplacesAndStoresSettings()
    {
        Assert.Contains("ERROR: Command disabled", new Host().Do("open PortalConfig"));
        string data;
        Host h = Portal(out data, "Design", "Analysis");
        // Every workplace starts selected, keyed K0, K1 and so on in file order.
        Assert.Equal(new[] { "K0", "K1" }, ((CATTable)h.W("lstWkp")).getSelectedKeys());
        Assert.Equal("9080", Text(h, "txtFAppPort"));
        Assert.Equal("portal", Text(h, "txtFWPSServer"));
        h.Do("type txtFWPSUsr admin2");
        h.Do("type txtFAppHostname apps2");
        // Deploy replaces the panel with the generation result and writes the edited user and
        // hostname back into the data file.
        h.Do("click Deploy");
        Assert.Equal("CATJadWkpGenResult", h.Win().getActiveCommand().getName());
        string result = Text(h, "resultGen");
        Assert.Contains("administrator admin2", result);
        Assert.Contains("Deploy workplace Analysis: Analysis help", result);
        string stored = File.ReadAllText(data);
        Assert.Contains("WPSUser=admin2", stored);
        Assert.Contains("AppServer=apps2", stored);
        // This data file has no workplaces; Reset restores localhost and an empty user rather than
        // the values stored in the file.
        h = Portal(out data);
        h.Do("click Reset");
        Assert.Equal("localhost", Text(h, "txtFAppHostname"));
        Assert.Equal("", Text(h, "txtFWPSUsr"));
    }

    [Fact]
    public void ResultShowsDecodedTextAndDoneUnstacks()
    {
        Host h = new Host();
        // The result command takes its text as a hex-encoded argument, shown here with non-ASCII
        // characters, and displays it decoded.
        h.Do("open CATJadWkpGenResult " + com.quavanex.catjsystem.CATUtilities.encodeToHexString("Deployed: été"));
        Assert.Equal("Deployed: été", Text(h, "resultGen"));
        Assert.Contains("(empty)", h.Do("click Done"));
        // Without an argument, the result field shows a fixed placeholder.
        h.Do("open CATJadWkpGenResult");
        Assert.Equal("No information!", Text(h, "resultGen"));
    }

    [Fact]
    public void UnselectedWorkplaceIsNotDeployed()
    {
        string data;
        Host h = Portal(out data, "Design", "Analysis", "Plant");
        // Picking K1 toggles Analysis off, so it is reported as hidden rather than deployed, while
        // Design and Plant still deploy.
        h.Do("pick lstWkp K1");
        h.Do("click Deploy");
        string result = Text(h, "resultGen");
        Assert.Contains("Deploy workplace Design", result);
        Assert.Contains("Workplace Analysis: hidden", result);
        Assert.DoesNotContain("Deploy workplace Analysis", result);
        Assert.Contains("Deploy workplace Plant", result);
    }

    [Theory]
    [InlineData("portal", "/portal")]
    [InlineData("/portal", "/portal")]
    public void UrlRootStartsWithSlash(string iTyped, string iStored)
    {
        string data;
        Host h = Portal(out data, "Design");
        // Whether typed with or without a leading slash, the URL root is stored and reloaded with
        // exactly one.
        h.Do("type txtFAppURLRoot " + iTyped);
        h.Do("click Deploy");
        Assert.Contains("AppURLRoot=" + iStored + "\n", File.ReadAllText(data));
        Assert.Equal(iStored, Text(Open(data), "txtFAppURLRoot"));
    }

    [Fact]
    public void EmptyPortMeansNoPort()
    {
        string data;
        Host h = Portal(out data, "Design");
        // Typing nothing clears the port, so the application URL has no port part and the stored
        // port stays empty.
        h.Do("type txtFAppPort ");
        h.Do("click Deploy");
        Assert.Contains("Application server URL http://apps/apps", Text(h, "resultGen"));
        Assert.Equal("", Text(Open(data), "txtFAppPort"));
    }

    [Fact]
    public void WorkplaceTableIsReadByPages()
    {
        string data;
        Host h = Portal(out data, "A", "B", "C", "D", "E");
        CATKeyTableModel model = ((CATTable)h.W("lstWkp")).getKeyModel();
        string[] page = new string[2];
        // getKeys fills the array starting at index 3, so with five workplaces the page holds K3
        // and K4. Column 0 is the name and column 1 the help text.
        model.getKeys(3, page);
        Assert.Equal(new[] { "K3", "K4" }, page);
        Assert.Equal("D", model.getCell(page[0], 0));
        Assert.Equal("E help", model.getCell(page[1], 1));
    }
}
