using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ExControl;
using Xunit;

public class ImmTests
{
    // The IME's own call: commits a string with its reading.
    [DllImport("Imm32.dll")]
    static extern int ImmSetCompositionString(IntPtr hIMC, int dwIndex, byte[] lpComp, int dwCompLen, byte[] lpRead, int dwReadLen);
    [DllImport("Imm32.dll")]
    static extern IntPtr ImmGetContext(IntPtr hWnd);

    static void Commit(Control ctrl, string text, string reading)
    {
        byte[] comp = Encoding.UTF8.GetBytes(text), read = Encoding.UTF8.GetBytes(reading);
        ImmSetCompositionString(ImmGetContext(ctrl.Handle), 9, comp, comp.Length, read, read.Length);
    }

    [Fact]
    public void ImmCopiesTheReadingIntoTheKanaBox()
    {
        using (var form = new Form())
        {
            var name = new TextBox();
            // A Label keeps every character it is given, NULs too.
            var kana = new Label { Top = 30 };
            form.Controls.Add(name);
            form.Controls.Add(kana);
            new Imm(name, kana);
            Ui.Show(form);
            name.Focus();
            Commit(name, "山田", "やまだ");
            // Shift or Ctrl alone is not the next key: the reading waits for it.
            Ui.Xdotool("key shift ctrl");
            Assert.Equal("", kana.Text);
            Ui.Xdotool("type a");
            Commit(name, "太郎", "たろう");
            Ui.Xdotool("type b");
            Assert.Equal("やまだたろう", kana.Text);
            Ui.Xdotool("type c");
            Assert.Equal("やまだたろう", kana.Text);
            name.Text = "";
            Assert.Equal("", kana.Text);
        }
    }
}
