using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

/// <summary>Shows forms and types keys into them as a user would, under Xvfb.</summary>
static class Ui
{
    /// <summary>
    /// Application.Run hands key messages to the control's PreProcessMessage (ProcessCmdKey,
    /// ProcessDialogKey) before dispatching them; Application.DoEvents does not, so this filter does.
    /// </summary>
    class PreProcess : IMessageFilter
    {
        public bool PreFilterMessage(ref Message m)
        {
            Control ctrl = m.Msg >= 0x100 && m.Msg <= 0x106 ? Control.FromHandle(m.HWnd) : null;
            return ctrl != null && ctrl.PreProcessMessage(ref m);
        }
    }

    static Ui()
    {
        Application.AddMessageFilter(new PreProcess());
    }

    /// <summary>Shows the form with the pointer over it: with no window manager, keys go to the window under the pointer.</summary>
    public static void Show(Form form)
    {
        form.StartPosition = FormStartPosition.Manual;
        form.Location = new Point(0, 0);
        form.Show();
        Cursor.Position = form.PointToScreen(new Point(5, 5));
        Pump();
    }

    public static void Pump()
    {
        for (int i = 0; i < 20; i++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>Runs xdotool (for example "type 50" or "key Return") while the form handles the keys.</summary>
    public static void Xdotool(string args)
    {
        var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
        while (!p.HasExited)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(5);
        }
        Pump();
    }
}
