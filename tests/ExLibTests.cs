/*
 * xUnit tests for ExLib's profile readers, EnvParameter, Encryption, Mathematics, TextCheck and
 * ThreadProcess. File-based tests write their input with TempFile and delete it at the end. Most
 * of them run a reader once with every callback succeeding and once with one callback returning
 * false, then compare the logged calls. Block builds a ProfileBlock whose callbacks append to a
 * shared log and return false when they meet stopAt. The log therefore shows both what was read
 * and where reading stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ExLib.FL;
using ExLib.Security;
using ExLib.Sys;
using ExLib.Thread;
using Xunit;

public class ExLibTests
{
    static string TempFile(string text)
    {
        // GetTempFileName creates an empty file; WriteAllText then overwrites it. The caller
        // deletes it.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// A Nothing-mode block gets a one-argument callback with the whole line, and other modes get
    /// name and value, logged as "name|value". The casts give each lambda a concrete delegate type
    /// for Func.
    /// </summary>
    static Profile.ProfileBlock Block(string start, string end, Profile.CaptureMode mode, List<string> log, string stopAt = null)
    {
        var block = new Profile.ProfileBlock { Start = start, End = end, Mode = mode };
        if (mode == Profile.CaptureMode.Nothing)
            block.Func = (Func<string, bool>)(s => { log.Add(s); return s != stopAt; });
        else
            block.Func = (Func<string, string, bool>)((n, v) => { log.Add(n + "|" + v); return n != stopAt; });
        return block;
    }

    [Fact]
    public void PrivateProfileReadsNameValueLines()
    {
        // Traced: the comment line is skipped, and "// note" is cut from the value. The value
        // "a=b" keeps its own '='. The line without '=' is skipped, and the callback returns false
        // at "stop", so "after" never arrives.
        string path = TempFile("// comment\nname = value // note\nexpr = a=b\nno equals sign\nstop = here\nafter = never\n");
        var read = new List<string>();
        bool ok = new Profile().PrivateProfile(path, (name, value) =>
        {
            read.Add(name + "|" + value);
            return name != "stop";
        });
        // The read returns false because a callback returned false, not because of an I/O error.
        Assert.False(ok);
        Assert.Equal(new[] { "name|value", "expr|a=b", "stop|here" }, read);
        // A missing file is expected to return false rather than throw.
        Assert.False(new Profile().PrivateProfile(path + ".missing", (name, value) => true));
        File.Delete(path);
    }

    [Fact]
    public void BlockProfile1ReadsFromStartToEnd()
    {
        // "out = 0" and "out = 1" lie outside every block and reach no callback.
        string path = TempFile("out = 0\n[descs]\na = 1\n[indent]\nb = 2\n[end]\nout = 1\n[indent]\nvalue line\n[end]\n");
        var log = new List<string>();
        var blocks = new List<Profile.ProfileBlock> { Block("[descs]", "[end]", Profile.CaptureMode.KeyValue, log), Block("[indent]", "[end]", Profile.CaptureMode.Value, log) };
        Assert.True(new Profile().BlockProfile1(path, blocks));
        // A start line inside a block is data; a Value block also gets its own start line.
        Assert.Equal(new[] { "a|1", "b|2", "|[indent]", "|value line" }, log);

        log.Clear();
        blocks[0] = Block("[descs]", "[end]", Profile.CaptureMode.KeyValue, log, "a");
        // Stopping at "a" ends the whole read, so "b = 2" and the Value block are never logged.
        Assert.False(new Profile().BlockProfile1(path, blocks));
        Assert.Equal(new[] { "a|1" }, log);
        File.Delete(path);
    }

    [Fact]
    public void BlockProfile2ReadsFromStartToNextStart()
    {
        // With no End, a block runs until the next start line. "before = 0" precedes every start
        // and is skipped.
        string path = TempFile("before = 0\n[one]\na = 1\n[two]\nx\n[one]\nb = 2\n");
        var log = new List<string>();
        var blocks = new List<Profile.ProfileBlock> { Block("[one]", null, Profile.CaptureMode.KeyValue, log), Block("[two]", null, Profile.CaptureMode.Nothing, log) };
        Assert.True(new Profile().BlockProfile2(path, blocks));
        // The Nothing-mode block logs its own start line "[two]" as well as "x". The second
        // "[one]" reopens the KeyValue block for "b = 2".
        Assert.Equal(new[] { "a|1", "[two]", "x", "b|2" }, log);

        log.Clear();
        blocks[1] = Block("[two]", null, Profile.CaptureMode.Nothing, log, "x");
        // Returning false at "x" stops the read before the second "[one]".
        Assert.False(new Profile().BlockProfile2(path, blocks));
        Assert.Equal(new[] { "a|1", "[two]", "x" }, log);
        File.Delete(path);
    }

    [Fact]
    public void BlockProfile3ReadsSections()
    {
        // Lines before the first header, here "skip = 0", go to no handler.
        string path = TempFile("skip = 0\n[first]\na = 1\n[]\n[second]\nb = 2\n");
        var log = new List<string>();
        bool endResult = true;
        Func<bool> end = () => { log.Add("end"); return endResult; };
        Func<string, bool> head = s => { log.Add("head:" + s); return true; };
        var block = Block("[", "]", Profile.CaptureMode.KeyValue, log);
        Assert.True(new Profile().BlockProfile3(path, head, end, block));
        // "[]" is too short for a header, and the last section's end handler runs after the read.
        Assert.Equal(new[] { "head:first", "a|1", "end", "head:second", "b|2", "end" }, log);

        log.Clear();
        endResult = false;
        // The first end handler now returns false, so the read stops after the first section and
        // returns false.
        Assert.False(new Profile().BlockProfile3(path, head, end, block));
        Assert.Equal(new[] { "head:first", "a|1", "end" }, log);
        File.Delete(path);
    }

    public class Settings
    {
        public string Name;
        public int Count;
        public double Rate;
    }

    [Fact]
    public void EnvParameterWritesAndReadsAClass()
    {
        string path = Path.GetTempFileName();
        // The file is deleted so the path does not exist, and ReadFile is expected to return null.
        File.Delete(path);
        var env = new ExLib.IO.EnvParameter(path);
        Assert.Null(env.ReadFile(typeof(Settings)));
        // Non-ASCII text is included to check that it survives the write and read.
        env.WriteFile(new Settings { Name = "名前", Count = 3, Rate = 1.5 });
        var read = (Settings)env.ReadFile(typeof(Settings));
        Assert.Equal("名前", read.Name);
        Assert.Equal(3, read.Count);
        Assert.Equal(1.5, read.Rate);
        // ReadFile also accepts an instance instead of a Type.
        Assert.Equal(3, ((Settings)env.ReadFile(new Settings())).Count);
        File.Delete(path);
    }

    [Fact]
    public void EncryptionDecryptsOnlyWithTheSamePasswordAndSalt()
    {
        var encryption = new Encryption("secret");
        string encrypted = encryption.EncryptString("暗号 text");
        Assert.NotEqual("暗号 text", encrypted);
        Assert.Equal("暗号 text", new Encryption("secret").DecryptString(encrypted));
        // ThrowsAny also accepts exceptions derived from CryptographicException. A wrong password
        // or a different Selt must both fail to decrypt.
        Assert.ThrowsAny<CryptographicException>(() => new Encryption("wrong").DecryptString(encrypted));
        Assert.ThrowsAny<CryptographicException>(() => new Encryption("secret") { Selt = "0123456789" }.DecryptString(encrypted));
    }

    [Fact]
    public void MathematicsConvertsAndSwaps()
    {
        Assert.Equal((short)12, Mathematics.toShort("12"));
        Assert.Equal(0, Mathematics.toInt("x"));
        Assert.Equal(1234567890123L, Mathematics.toLong("1234567890123"));
        Assert.Equal(1.5, Mathematics.toDouble("1.5"));
        Assert.Equal(255L, Mathematics.toXDigit("ff"));
        Assert.True(Mathematics.toBool("TRUE"));
        Assert.Equal("3.14", Mathematics.toString(3.14159, 2));
        // Assert.Equal compares boxed objects here, and a boxed int never equals a boxed long.
        // These lines therefore check that toObject returns exactly the requested type.
        Assert.Equal(5, Mathematics.toObject("5", typeof(int)));
        Assert.Equal(5L, Mathematics.toObject("5", typeof(long)));
        Assert.Equal((short)5, Mathematics.toObject("5", typeof(short)));
        Assert.Equal(2.5f, Mathematics.toObject("2.5", typeof(float)));
        Assert.Equal("5", Mathematics.toObject("5", typeof(string)));
        Assert.Equal(new DateTime(2024, 1, 5), Mathematics.toObject("2024/01/05", typeof(DateTime)));
        Assert.Equal(5m, Mathematics.toObject("5", typeof(decimal)));
        // Numbers out of the type's range fail to 0 as other bad text does.
        Assert.Equal((short)0, Mathematics.toObject("40000", typeof(short)));
        Assert.Equal(0L, Mathematics.toLong("99999999999999999999"));
        Assert.Equal(0.0, Mathematics.toDouble("1e400"));
        // SwapAsc puts the smaller value first. Swap exchanges the values unconditionally.
        int a = 9, b = 2;
        Mathematics.SwapAsc(ref a, ref b);
        Assert.Equal(new[] { 2, 9 }, new[] { a, b });
        Mathematics.Swap(ref a, ref b);
        Assert.Equal(new[] { 9, 2 }, new[] { a, b });
    }

    [Fact]
    public void MathematicsRoundsCutsAndRaisesAtADigitCount()
    {
        // Mode 0 rounds half away from zero, 1 cuts toward zero, 2 raises away from zero.
        Assert.Equal(1.3, Mathematics.Rounding(1.25, 0, 1));
        Assert.Equal(-1.3, Mathematics.Rounding(-1.25, 0, 1));
        Assert.Equal(1.2, Mathematics.Rounding(1.29, 1, 1));
        Assert.Equal(-1.2, Mathematics.Rounding(-1.29, 1, 1));
        Assert.Equal(1.3, Mathematics.Rounding(1.21, 2, 1));
        Assert.Equal(-1.3, Mathematics.Rounding(-1.21, 2, 1));
        Assert.Equal(1.21, Mathematics.Rounding(1.21, 3, 1));
        Assert.Equal(1.13m, Mathematics.Rounding(1.125m, 0, 2));
        Assert.Equal(-1.12m, Mathematics.Rounding(-1.129m, 1, 2));
        Assert.Equal(-1.13m, Mathematics.Rounding(-1.121m, 2, 2));
        // A negative digit count works left of the point: cutting at -1 turns 1234 into 1230.
        Assert.Equal(1230.0, Mathematics.Omit(1234.0, -1));
        // Without a digit count the result is a whole number: 2.5 rounds to 3, -2.7 cuts to -2,
        // and -2.1 raises to -3.
        Assert.Equal(3.0, Mathematics.Rounding(2.5, 0));
        Assert.Equal(-2.0, Mathematics.Rounding(-2.7, 1));
        Assert.Equal(-3.0, Mathematics.Rounding(-2.1, 2));
    }

    [Fact]
    public void TextCheckChecksStringsByKind()
    {
        Assert.True(TextCheck.CheckString("2024/1/5", TextCheck.CharType.Date));
        Assert.True(TextCheck.CheckString("20240105", TextCheck.CharType.Date));
        // Month 13 is rejected, so a Date check validates the value and not only the digit
        // pattern.
        Assert.False(TextCheck.CheckString("2024/13/05", TextCheck.CharType.Date));
        Assert.False(TextCheck.CheckString("", TextCheck.CharType.Date));
        Assert.True(TextCheck.CheckString("8:30", TextCheck.CharType.Time));
        Assert.True(TextCheck.CheckString("083015", TextCheck.CharType.Time));
        Assert.False(TextCheck.CheckString("25:00", TextCheck.CharType.Time));
        Assert.True(TextCheck.CheckString("03-1234-5678", TextCheck.CharType.Tel));
        // A last group of three digits is expected to fail, while four pass.
        Assert.False(TextCheck.CheckString("03-1234-567", TextCheck.CharType.Tel));
        Assert.True(TextCheck.CheckString("100-0001", TextCheck.CharType.Post));
        Assert.False(TextCheck.CheckString("1000001", TextCheck.CharType.Post));
        Assert.True(TextCheck.CheckString("taro@example.jp", TextCheck.CharType.Mail));
        Assert.False(TextCheck.CheckString("taro.example.jp", TextCheck.CharType.Mail));
        // Digit accepts a leading minus but no decimal point.
        Assert.True(TextCheck.CheckString("-12", TextCheck.CharType.Digit));
        Assert.False(TextCheck.CheckString("1.5", TextCheck.CharType.Digit));
        Assert.True(TextCheck.CheckString("カタカナー", TextCheck.CharType.Katakana));
        Assert.False(TextCheck.CheckString("かたかな", TextCheck.CharType.Katakana));
        Assert.False(TextCheck.CheckChar('g', TextCheck.CharType.XDigit));
        Assert.True(TextCheck.CheckString("ｶﾞｯｺｰｦﾟ", TextCheck.CharType.HalfKana));
        // The half-width voiced mark and small kana pass, but the half-width full stop does not.
        Assert.False(TextCheck.CheckString("ｶﾅ｡", TextCheck.CharType.HalfKana));
        Assert.True(TextCheck.IsStrZenkaku("全角カナ"));
        // One half-width character makes the whole string fail the full-width test.
        Assert.False(TextCheck.IsStrZenkaku("全角ｶﾅ"));
        Assert.True(TextCheck.IsStrHankaku("abcｶﾅ"));
        Assert.False(TextCheck.IsStrHankaku("abc全"));
    }

    [Fact]
    public void ThreadProcessRunsStartLoopAndEndEvents()
    {
        var log = new List<string>();
        var thread = new ThreadProcess();
        // The events run on the worker thread, so every log access is locked.
        thread.EventStart += obj => { lock (log) log.Add("start " + obj); };
        // Loop entries stop once the log holds 3 entries, so the log is start, two loops and end
        // however often the loop runs.
        thread.EventLooping += obj => { lock (log) if (log.Count < 3) log.Add("loop"); };
        thread.EventEnd += obj => { lock (log) log.Add("end"); };
        thread.ThreadStart("x");
        Assert.True(thread.IsAlive);
        // This spins until the worker has logged start and two loops.
        while (true) { lock (log) if (log.Count == 3) break; }
        thread.ThreadEnd();
        // IsAlive is expected to be false right after ThreadEnd returns, so ThreadEnd waits for
        // the thread to finish.
        Assert.False(thread.IsAlive);
        Assert.Equal(new[] { "start x", "loop", "loop", "end" }, log);

        // ThreadEnd right after ThreadStart returns must not be lost.
        for (int i = 0; i < 50; i++)
        {
            thread.ThreadStart(i);
            // ThreadEnd runs on a task with a 5-second limit, so a lost stop request fails the
            // test instead of hanging it.
            Assert.True(Task.Run(() => thread.ThreadEnd()).Wait(5000));
        }
    }
}
