/*
 * Checks the portlet deployment that CATWPDeployment.getDeployment builds from a
 * command-description file written into a fresh temporary install folder. Install writes an XML
 * file with three commands, and Deploy passes it with a fixed environment, fixed languages and a
 * fixed war path, so only the import-request flag, the theme flag and the API number change
 * between tests. Each test reads the returned array as descriptor, import request and a third node
 * that the legacy case expects to find inside the request. With the request flag off, the last two
 * slots are null, and API 3 yields no descriptor at all.
 */
using System.IO;
using com.quavanex.catjsystem.catjsyadmin;
using com.quavanex.catjsystem.catjsyxmlapp;
using Xunit;

// Portlet deployment descriptors from the command descriptions.
public class DeploymentTests
{
    /// <summary>
    /// Each call creates a new uniquely named folder under the temp path, so tests never share an
    /// install, and nothing here deletes it. The resources subfolder is created first because the
    /// file is written into it.
    /// </summary>
    private static string Install()
    {
        string dir = Path.Combine(Path.GetTempPath(), "deploy" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "resources"));
        // NoPortlet lacks the Portlet property, so the tests expect it to be left out. Query
        // carries a French title, short help, keywords, a default document and a minimum width,
        // while Plain has only a minimum height, which covers both a filled entry and a bare one.
        File.WriteAllText(Path.Combine(dir, "resources", "CATJdgCmdDesc.xml"),
@"<CommandDescriptions>
  <Command Name='NoPortlet'><Title>Hidden</Title></Command>
  <Command Name='Query' XMLDlg='QueryDlg'>
    <Title>Query</Title><Title lang='fr'>Requete</Title><ShortHelp>Find</ShortHelp><KeyWords>find search</KeyWords>
    <Property Name='Portlet' Value='true'/><Property Name='DefaultDoc' Value='doc1'/><Property Name='Portlet.MinWidth' Value='300'/>
  </Command>
  <Command Name='Plain'><Property Name='Portlet' Value='true'/><Property Name='Portlet.MinHeight' Value='90'/></Command>
</CommandDescriptions>");
        return dir;
    }

    private static CATXMLNode[] Deploy(bool iRequest, bool iTheme, int iApi)
    {
        // The war path is the same temp file for every call, and only its file URL form in the
        // request is checked.
        return CATWPDeployment.getDeployment(Install(), "Prod", "en", new string[] { "en", "fr" },
            Path.Combine(Path.GetTempPath(), "app.war"), iRequest, iTheme, iApi);
    }

    [Fact]
    public void LegacyDescriptorWithImportRequestAndTheme()
    {
        CATXMLNode[] r = Deploy(true, true, 1);
        string desc = r[0].ToString(), req = r[1].ToString();
        Assert.StartsWith("<portlet-app-def>", desc);
        Assert.DoesNotContain("NoPortlet", desc);
        // The legacy descriptor names the generic portlet class with suffix .2, while the import
        // request for the same API uses suffix .3.
        Assert.Contains("<concrete-portlet-app uid=\"com.quavanex.catjdialogwps.catjportletres.JDialogGenericPortlet.2\">", desc);
        Assert.Contains("<language locale=\"fr\">\n        <title>Requete</title>\n        <title-short>Find</title-short>\n        <description></description>\n        <keywords>find search</keywords>", desc);
        Assert.Contains("<param-name>StartCommand</param-name>\n        <param-value>QueryDlg</param-value>", desc);
        Assert.Contains("<param-value>doc1</param-value>", desc);
        Assert.Contains("<param-name>MinWidth</param-name>\n        <param-value>300</param-value>", desc);
        // Query sets no minimum height, yet 150 is expected, so a default value fills in where the
        // property is absent; Plain gets its own 90 instead.
        Assert.Contains("<param-name>MinHeight</param-name>\n        <param-value>150</param-value>", desc);
        Assert.Contains("<title>Plain</title>", desc);
        Assert.Contains("<param-value>90</param-value>", desc);
        Assert.Contains("<skin action=\"update\"", req);
        Assert.Contains("<theme action=\"update\" active=\"true\" defaultskinref=\"wps.", req);
        Assert.Contains("<portlet-app action=\"update\" active=\"true\" uid=\"com.quavanex.catjdialogwps.catjportletres.JDialogGenericPortlet.3\">", req);
        Assert.Contains("<url>file:///" + Path.Combine(Path.GetTempPath(), "app.war").Replace('\\', '/') + "</url>", req);
        // The third node, trimmed, must appear verbatim inside the request text.
        Assert.Contains(r[2].ToString().Trim(), req);
    }

    [Fact]
    public void Jsr168DescriptorWithoutRequest()
    {
        // With API 2 and the request flag off, only the descriptor is built, and the other two
        // slots stay null even though the theme flag is on.
        CATXMLNode[] r = Deploy(false, true, 2);
        string desc = r[0].ToString();
        Assert.Null(r[1]);
        Assert.Null(r[2]);
        // A JSR 168 descriptor writes an unqualified display name followed by one per language, in
        // the order the languages were passed.
        Assert.Contains("<display-name>Query</display-name>\n    <display-name xml:lang=\"en\">Query</display-name>\n    <display-name xml:lang=\"fr\">Requete</display-name>", desc);
        Assert.Contains("<name>Environment</name>\n      <value>Prod</value>", desc);
        Assert.Contains("<supported-locale>fr</supported-locale>", desc);
        Assert.Contains("<short-title>Find</short-title>", desc);
        // Plain has no short help nor keywords: the elements are left out.
        Assert.Contains("<portlet-info>\n      <title>Plain</title>\n    </portlet-info>", desc);
        Assert.DoesNotContain("proxy.servlet.url", desc);
    }

    [Fact]
    public void ImportRequestWithoutThemeAndUnknownApi()
    {
        // With the theme flag off, the request has no skin or theme elements, and API 2 imports a
        // web module for the JSR 168 portlet rather than a portlet app.
        CATXMLNode[] r = Deploy(true, false, 2);
        string req = r[1].ToString();
        Assert.DoesNotContain("<skin", req);
        Assert.DoesNotContain("<theme", req);
        Assert.Contains("<web-app action=\"update\" active=\"true\" uid=\"com.quavanex.catjdialogwps.catjportletres.JDialogJSR168Portlet.webmod\">", req);
        // API 3 gives a null descriptor.
        Assert.Null(Deploy(true, true, 3)[0]);
    }
}
