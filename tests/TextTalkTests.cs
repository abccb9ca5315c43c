/*
 * Checks that EnvParameter writes an EnvParm to a file and reads each public field back unchanged,
 * and what ReadFile returns when no file exists.
 */
using System.IO;
using TextTalk;
using Xunit;

public class TextTalkTests
{
    [Fact]
    public void EnvParmRoundTripsThroughEnvParameter()
    {
        string path = Path.GetTempFileName();
        // Deleting the fresh temp file leaves a path with no file behind it.
        File.Delete(path);
        var env = new EnvParameter(path);
        var defaults = new EnvParm();
        Assert.Same(defaults, env.ReadFile(defaults));
        Assert.Null(env.ReadFile(typeof(EnvParm)));

        var parm = new EnvParm { FilePath = "/data/音声", VoiceNo = 3, Frequency = 120, tkba = 0.1, tkbb = 0.2, tkbr = 0.3, tkbfm = 0.4, tkbu = 0.5, tkbjm = 0.6, tkbjf = 0.7 };
        env.WriteFile(parm);
        var read = (EnvParm)env.ReadFile(typeof(EnvParm));
        foreach (var field in typeof(EnvParm).GetFields())
        {
            Assert.Equal(field.GetValue(parm), field.GetValue(read));
        }
        // With a file present, the given defaults are not returned.
        Assert.Equal(3, ((EnvParm)env.ReadFile(defaults)).VoiceNo);
        File.Delete(path);
    }
}
