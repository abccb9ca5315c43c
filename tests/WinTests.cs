/*
 * Checks the window lookups against a form this process shows: handle from process id and back,
 * window rectangle, lookup by title, active window and process, and a windowless process. A second
 * test starts a copy of sleep named like this process and expects PrevInstance to see it only
 * while it runs.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ExLib.WinAPI;
using Xunit;

public class WinTests
{
    [Fact]
    public void WindowLookupsFindTheProgramsForm()
    {
        using (var form = new Form { Text = "WinTests", Size = new Size(300, 200) })
        {
            Ui.Show(form);
            int pid = Process.GetCurrentProcess().Id;
            int hwnd = Win.GetHwndFromPid(pid);
            Assert.NotEqual(0, hwnd);
            Assert.Equal(pid, Win.GetPidFromHwnd(hwnd));
            RECT rect;
            WinAPI.GetWindowRect(hwnd, out rect);
            Assert.Equal(form.Location, new Point(rect.left, rect.top));
            Assert.Equal(hwnd, WinAPI.FindWindow(null, "WinTests"));

            Cursor.Position = form.PointToScreen(new Point(20, 20));
            Ui.Pump();
            Assert.Equal(hwnd, (int)Win.GetActiveWindow());
            Assert.Equal(pid, Win.GetActiveProcess().Id);

            // A process with no window has none to find.
            using (var sleep = Process.Start("sleep", "5"))
            {
                Assert.Equal(0, Win.GetHwndFromPid(sleep.Id));
                sleep.Kill();
            }
        }
    }

    [Fact]
    public void PrevInstanceSeesAnotherProcessOfTheSameName()
    {
        // No other process of this name runs before the copy starts.
        Assert.False(Win.PrevInstance());
        // Under Mono another copy is named after its runtime binary, so the second copy runs under ours.
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string copy = Path.Combine(dir, Process.GetCurrentProcess().ProcessName);
        File.Copy("/bin/sleep", copy);
        using (var second = Process.Start(copy, "5"))
        {
            // Gives the copy time to start before PrevInstance looks for it.
            System.Threading.Thread.Sleep(200);
            Assert.True(Win.PrevInstance());
            second.Kill();
            // Waiting for exit keeps the killed copy from being seen by the last check.
            second.WaitForExit();
        }
        Assert.False(Win.PrevInstance());
        Directory.Delete(dir, true);
    }
}
