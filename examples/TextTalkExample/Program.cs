using System;
using System.Reflection;
using TextTalk;

// TextTalk's example: TextTalkExample <voice number> <speed>
// Reads EnvInfo.xml from the working folder (default settings when it does not exist yet), prints
// every setting, sets the voice number and speed, and writes the file back.
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: TextTalkExample <voice number> <speed>");
            return 1;
        }
        var env = new EnvParameter();
        var parm = (EnvParm)env.ReadFile(typeof(EnvParm)) ?? new EnvParm();
        Console.WriteLine("Settings in " + env.FilePath + ":");
        foreach (FieldInfo field in typeof(EnvParm).GetFields())
        {
            Console.WriteLine("  {0} = {1}", field.Name, field.GetValue(parm));
        }
        parm.VoiceNo = int.Parse(args[0]);
        parm.Frequency = int.Parse(args[1]);
        env.WriteFile(parm);
        Console.WriteLine("Written: VoiceNo = {0}, Frequency = {1}", parm.VoiceNo, parm.Frequency);
        return 0;
    }
}
