using Xunit;
using com.ms.vjsharp.lang;

// Rules of the Java runtime subset that the jobs rest on, where Java differs from .NET.
public class RuntimeTests
{
    [Fact]
    public void SimpleDateFormatReadsAndWritesJavaPatterns()
    {
        var date = new java.text.SimpleDateFormat("d/M/yy");
        java.util.Date d = date.parse("5/12/26");
        Assert.Equal("5/12/26", date.format(d));
        Assert.Equal("05/12/2026", new java.text.SimpleDateFormat("dd/MM/yyyy").format(d));
        Assert.Equal("2026-12-05", new java.text.SimpleDateFormat("yyyy-MM-dd").format(new java.text.SimpleDateFormat("dd/MM/yyyy").parse("5/12/2026")));
        var time = new java.text.SimpleDateFormat("H:mm:ss");
        Assert.Equal("7:05:09", time.format(time.parse("07:5:9")));
        Assert.Equal("Dec 5, 2026 7:05:09 PM", java.text.DateFormat.getDateTimeInstance().format(
            new java.text.SimpleDateFormat("d/M/yy H:mm:ss").parse("5/12/26 19:05:09")));
        Assert.Throws<java.text.ParseException>(() => date.parse("x/12/26"));
        Assert.Throws<java.lang.IllegalArgumentException>(() => new java.text.SimpleDateFormat("dd/bb"));
    }

    [Fact]
    public void StringTokenizerSkipsEmptyTokens()
    {
        var t = new java.util.StringTokenizer("/a//b c/", "/");
        Assert.Equal(2, t.countTokens());
        Assert.Equal("a", t.nextToken());
        Assert.Equal("b c", t.nextElement());
        Assert.False(t.hasMoreTokens());
    }

    [Fact]
    public void StringMethodsTakeJavaIndexes()
    {
        Assert.Equal("bc", StringImpl.substring("abcd", 1, 3));
        Assert.Throws<java.lang.StringIndexOutOfBoundsException>(() => StringImpl.substring("abcd", 3, 2));
        Assert.Throws<java.lang.NullPointerException>(() => StringImpl.equals(null, "a"));
        Assert.Equal("null", ObjectImpl.jloToString(null));
        Assert.Matches("^RuntimeTests@[0-9a-f]+$", ObjectImpl.jloToString(this));
    }

    [Fact]
    public void NumbersPrintAndParseAsJava()
    {
        Assert.Equal("1.0", new java.lang.Float(1f).ToString());
        Assert.Equal("1.0E7", new java.lang.Double(1e7).ToString());
        Assert.Equal("1.0E-4", java.lang.Double.toString(0.0001));
        Assert.Throws<java.lang.NumberFormatException>(() => java.lang.Integer.parseInt(" 8"));
        Assert.Equal(-8, java.lang.Integer.parseInt("-8"));
    }

    [Fact]
    public void PropertiesRoundTripEscapes()
    {
        var p = new java.util.Properties();
        p.setProperty("a key", "x=1\ty:é");
        var o = new java.io.ByteArrayOutputStream();
        p.store(o, null);
        string file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllBytes(file, (byte[])(System.Array)o.toByteArray());
        var q = new java.util.Properties();
        q.load(new java.io.FileInputStream(file));
        Assert.Equal("x=1\ty:é", q.getProperty("a key"));
    }
}
