using System.Collections.Generic;
using System.IO;
using ExLib.FL;
using ExLib.Sys;
using Xunit;

public class ExLibTests
{
    static string TempFile(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void PrivateProfileReadsNameValueLines()
    {
        string path = TempFile("// comment\nname = value // note\nexpr = a=b\nno equals sign\nstop = here\nafter = never\n");
        var read = new List<string>();
        bool ok = new Profile().PrivateProfile(path, (name, value) =>
        {
            read.Add(name + "|" + value);
            return name != "stop";
        });
        Assert.False(ok);
        Assert.Equal(new[] { "name|value", "expr|a=b", "stop|here" }, read);
        Assert.False(new Profile().PrivateProfile(path + ".missing", (name, value) => true));
        File.Delete(path);
    }

    [Fact]
    public void CheckStringReadsDatesAndTimes()
    {
        Assert.True(TextCheck.CheckString("2024/1/5", TextCheck.CharType.Date));
        Assert.True(TextCheck.CheckString("20240105", TextCheck.CharType.Date));
        Assert.False(TextCheck.CheckString("2024/13/05", TextCheck.CharType.Date));
        Assert.False(TextCheck.CheckString("", TextCheck.CharType.Date));
        Assert.True(TextCheck.CheckString("8:30", TextCheck.CharType.Time));
        Assert.True(TextCheck.CheckString("083015", TextCheck.CharType.Time));
        Assert.False(TextCheck.CheckString("25:00", TextCheck.CharType.Time));
    }
}
