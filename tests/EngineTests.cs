// The environment list and editor through the engine and the html servlet, as the console does.
using System.IO;
using com.quavanex.catjdialog;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// Reads the row keys straight from the Content table's key model, without the start and stop
    /// calls that Host.Rows makes around them.
    /// </summary>
    static string[] Rows(Host h) { return ((CATTable)h.W("Content")).getKeyModel().getAllKeys(); }

    [Fact]
    public void ListShowsEnvironmentsAndRowStacksEditor()
    {
        Host h = new Host();
        // A second environment file in the host's folder must show up next to Default in the list.
        File.WriteAllText(Path.Combine(h.EnvDir, "Other.CATEnv"), "A=1\n");
        string page = h.Do("open CATJadEnvList");
        Assert.Contains("Default |", page);
        Assert.Contains("Other |", page);
        // Picking a row stacks the editor for that environment on top of the list, and closing the
        // editor makes the list the active command again.
        page = h.Do("pick Content Other");
        Assert.Contains("CATJadEnvEditor [Other]", page);
        Assert.Contains("CATInstallPath | CATInstallPath | " + Host.Root, page);
        h.Do("click Close");
        Assert.Equal("CATJadEnvList", h.Win().getActiveCommand().getName());
    }

    [Fact]
    public void EditorSetsEditsDeletesAndSaves()
    {
        Host h = new Host("B=2");
        h.Do("open CATJadEnvEditor Default");
        h.Do("type Name FOO");
        h.Do("type Value bar");
        Assert.Contains("FOO | FOO | bar", h.Do("click Set"));
        h.Do("click Save");
        Assert.Contains("FOO=bar", File.ReadAllText(Path.Combine(h.EnvDir, "Default.CATEnv")));
        // Edit on a row copies its name and value into the Name and Value fields.
        h.Do("menu Content Edit B");
        Assert.Equal("B", ((CATTextField)h.W("Name")).getText());
        Assert.Equal("2", ((CATTextField)h.W("Value")).getText());
        // Delete from the menu only takes effect after OK on the confirmation, after which the
        // saved file no longer holds the line.
        h.Do("menu Content Delete B");
        h.Do("click OK");
        Assert.DoesNotContain("B=2", File.ReadAllText(Path.Combine(h.EnvDir, "Default.CATEnv")));
        // Closing an editor that was opened directly leaves the window with no active command,
        // shown as (empty).
        Assert.Contains("(empty)", h.Do("click Close"));
    }

    [Fact]
    public void EmptyNameIsIgnored()
    {
        Host h = new Host();
        h.Do("open CATJadEnvEditor");
        int before = Rows(h).Length;
        h.Do("type Value x");
        h.Do("click Set");
        Assert.Equal(before, Rows(h).Length);
    }

    [Fact]
    public void DeleteTakesTheNameInTheField()
    {
        Host h = new Host("A=1", "B=2");
        h.Do("open CATJadEnvEditor");
        h.Do("pick Content A");
        h.Do("type Name B");
        // Delete removes the row named in the Name field rather than the selected row, and clears
        // the field afterwards.
        h.Do("click Delete");
        Assert.Contains("A", Rows(h));
        Assert.DoesNotContain("B", Rows(h));
        Assert.Equal("", ((CATTextField)h.W("Name")).getText());
    }

    [Fact]
    public void MenuOnEmptySelectionDoesNothing()
    {
        Host h = new Host("A=1");
        h.Do("open CATJadEnvEditor");
        // Menu actions with no row selected change neither the table nor the fields.
        h.Do("menu Content Delete");
        h.Do("menu Content Edit");
        Assert.Contains("A", Rows(h));
        Assert.Equal("", ((CATTextField)h.W("Name")).getText());
    }
}
