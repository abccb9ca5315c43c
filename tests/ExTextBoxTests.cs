using System.Windows.Forms;
using ExControl;
using ExLib.Sys;
using Xunit;

public class ExTextBoxTests
{
    [Fact]
    public void DigitBoxChecksRangeOnEnter()
    {
        using (var form = new Form())
        {
            var box = new ExTextBox { InputType = TextCheck.CharType.Digit, MIN = "5", MAX = "100" };
            form.Controls.Add(box);
            Ui.Show(form);
            box.Focus();
            string result = "";
            box.CheckOK += s => result += "OK";
            box.CheckNG += s => result += "NG";
            Ui.Xdotool("type 50");
            Ui.Xdotool("key Return");
            Assert.Equal("OK", result);
            box.SelectAll();
            Ui.Xdotool("type 500");
            Ui.Xdotool("key Return");
            Assert.Equal("OKNG", result);
            Assert.Equal("500", box.Text);
        }
    }
}
