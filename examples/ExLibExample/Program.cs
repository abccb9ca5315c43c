/*
 * Command-line demo that runs one ExLib feature after another on its four arguments. It lists a
 * profile file's name/value pairs, first flat and then by bracketed section. It round-trips the
 * text through password-based encryption and rounds the number three ways. It checks the text
 * against several character kinds and runs a background thread for about 100 ms. It then saves and
 * reloads a Settings object in ExLibExample.xml in the temp folder, and prints Win.PrevInstance().
 * The steps share nothing but the parsed arguments.
 */
using System;
using System.IO;
using ExLib.FL;
using ExLib.IO;
using ExLib.Security;
using ExLib.Sys;
using ExLib.Thread;
using ExLib.WinAPI;

// ExLib's example: ExLibExample <profile file> <password> <text> <number>
public class Settings
{
    public string Text;
    public double Number;
}

static class Program
{
    static int Main(string[] args)
    {
        // Extra arguments after the fourth are ignored.
        if (args.Length < 4)
        {
            Console.WriteLine("usage: ExLibExample <profile file> <password> <text> <number>");
            return 1;
        }
        string file = args[0], password = args[1], text = args[2];
        // The tests expect Mathematics conversions to give 0 for text that does not parse or is
        // out of range, so a bad number goes on as 0 instead of throwing.
        double number = Mathematics.toDouble(args[3]);

        var profile = new Profile();
        Console.WriteLine("PrivateProfile:");
        bool ok = profile.PrivateProfile(file, (name, value) => { Console.WriteLine("  {0} = {1}", name, value); return true; });
        Console.WriteLine("  read: " + ok);
        Console.WriteLine("BlockProfile3:");
        var block = new Profile.ProfileBlock { Start = "[", End = "]", Mode = Profile.CaptureMode.KeyValue };
        // A lambda has no delegate type of its own, so it is cast to the two-argument name/value
        // form that KeyValue mode is paired with, as in the tests.
        block.Func = (Func<string, string, bool>)((name, value) => { Console.WriteLine("    {0} = {1}", name, value); return true; });
        // In the tests the header callback gets the section name between the brackets. The end
        // handler is null here.
        profile.BlockProfile3(file, section => { Console.WriteLine("  [" + section + "]"); return true; }, null, block);

        var encryption = new Encryption(password);
        string encrypted = encryption.EncryptString(text);
        Console.WriteLine("Encrypted: " + encrypted);
        Console.WriteLine("Decrypted: " + encryption.DecryptString(encrypted));

        Console.WriteLine("Rounded at 2 digits: {0}, cut: {1}, raised: {2}",
            Mathematics.Round(number, 2), Mathematics.Omit(number, 2), Mathematics.Raise(number, 2));

        Console.Write("TextCheck:");
        foreach (var kind in new[] { TextCheck.CharType.Digit, TextCheck.CharType.Realnum, TextCheck.CharType.HalfAlnum,
            TextCheck.CharType.Katakana, TextCheck.CharType.Date, TextCheck.CharType.Time, TextCheck.CharType.Mail })
        {
            Console.Write(" {0}={1}", kind, TextCheck.CheckString(text, kind));
        }
        Console.WriteLine();

        // The worker thread's loop event increments loops, and the end event reads it; with 10 ms
        // per loop and a 100 ms wait, it ends near 10.
        int loops = 0;
        var thread = new ThreadProcess();
        thread.EventStart += obj => Console.WriteLine("Thread start: " + obj);
        thread.EventLooping += obj => { loops++; System.Threading.Thread.Sleep(10); };
        thread.EventEnd += obj => Console.WriteLine("Thread end after {0} loops", loops);
        thread.ThreadStart(text);
        System.Threading.Thread.Sleep(100);
        // ThreadEnd follows the sleep, so the loop event runs for about that long.
        thread.ThreadEnd();

        var env = new EnvParameter(Path.Combine(Path.GetTempPath(), "ExLibExample.xml"));
        env.WriteFile(new Settings { Text = text, Number = number });
        // ReadFile returns object, hence the cast. The tests expect null when the file does not
        // exist, but here it has just been written.
        var settings = (Settings)env.ReadFile(typeof(Settings));
        Console.WriteLine("EnvParameter read back: {0}, {1} from {2}", settings.Text, settings.Number, env.FilePath);

        Console.WriteLine("Another copy running: " + Win.PrevInstance());
        return 0;
    }
}
