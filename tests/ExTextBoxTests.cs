/*
 * xUnit tests for ExTextBox covering input filtering, range checks on Enter reported through
 * CheckOK and CheckNG, Esc restore, focus moves, display formatting by kind, and paste control.
 * The UI tests show a form and pass Ui.Xdotool command strings. The others call the box's KeyPress
 * and Leave handlers directly. EnterPasses reports which check event a single Enter raised.
 */
using System;
using System.Windows.Forms;
using ExControl;
using ExLib.Sys;
using Xunit;

public class ExTextBoxTests
{
    [Fact]
    public void DigitBoxChecksRangeOnEnterAndMovesOnAfterAPass()
    {
        using (var form = new Form())
        {
            var box = new ExTextBox { InputType = TextCheck.CharType.Digit, MIN = "5", MAX = "100", MoveEnterKey = true, CancelEscKey = true };
            var next = new ExTextBox { Top = 30 };
            form.Controls.Add(box);
            form.Controls.Add(next);
            Ui.Show(form);
            box.Focus();
            string result = "";
            box.CheckOK += s => result += "OK";
            box.CheckNG += s => result += "NG";
            Ui.Xdotool("type a50");
            // The letter is expected to be dropped by the Digit filter, leaving "50".
            Assert.Equal("50", box.Text);
            Ui.Xdotool("key Return");
            Assert.StartsWith("OK", result);
            // A passed check with MoveEnterKey set moves focus to the next box.
            Assert.True(next.Focused);

            box.Focus();
            Ui.Xdotool("key End");
            Ui.Xdotool("type 7");
            Assert.Equal("507", box.Text);
            Ui.Xdotool("key Escape");
            // Escape is expected to bring back "50", the text the box held when it got focus.
            Assert.Equal("50", box.Text);

            result = "";
            box.SelectAll();
            Ui.Xdotool("type 500");
            Ui.Xdotool("key Return");
            // 500 is above MAX 100, so exactly one NG is expected. The text is kept and focus
            // stays in the box.
            Assert.Equal("NG", result);
            Assert.Equal("500", box.Text);
            Assert.True(box.Focused);
        }
    }

    static bool EnterPasses(ExTextBox box, string text)
    {
        // This stays null unless a check event fires, and ok.Value then throws
        // InvalidOperationException.
        bool? ok = null;
        ExCheckEventHandler pass = s => ok = true, fail = s => ok = false;
        box.CheckOK += pass;
        box.CheckNG += fail;
        box.Text = text;
        box.KeyPress(box, new KeyPressEventArgs('\r'));
        // The handlers are removed so that later calls on the same box record only their own
        // result.
        box.CheckOK -= pass;
        box.CheckNG -= fail;
        return ok.Value;
    }

    [Theory]
    [InlineData(TextCheck.CharType.Digit, "5", "100", "50", "500")]
    [InlineData(TextCheck.CharType.Realnum, "1.5", "2.5", "2.25", "2.75")]
    [InlineData(TextCheck.CharType.XDigit, "10", "FF", "80", "100")]
    [InlineData(TextCheck.CharType.Yen, "100", "1000", "999.5", "1001")]
    [InlineData(TextCheck.CharType.Date, "2024/1/1", "2024/12/31", "2024/6/30", "2025/1/1")]
    [InlineData(TextCheck.CharType.Time, "9:00", "17:00", "16:59", "17:01")]
    public void RangeCheckByKind(TextCheck.CharType kind, string min, string max, string inside, string outside)
    {
        var box = new ExTextBox { InputType = kind, MaxLength = 4, MIN = max, MAX = min };
        Assert.True(EnterPasses(box, inside));
        Assert.False(EnterPasses(box, outside));
        // Text that is not of the kind fails the check for every kind.
        Assert.False(EnterPasses(box, "x"));
    }

    [Fact]
    public void DisplayFollowsTheKind()
    {
        var box = new ExTextBox { InputType = TextCheck.CharType.Realnum, SmallNumberDigit = 2 };
        Assert.Equal("", box.MIN);
        Assert.True(EnterPasses(box, "3.14159"));
        box.Leave(box, EventArgs.Empty);
        // Leaving the box is expected to redisplay the value with SmallNumberDigit places, 3.14159
        // becoming 3.14.
        Assert.Equal("3.14", box.Text);
        Assert.Equal(3.14, box.toDouble());

        box = new ExTextBox { InputType = TextCheck.CharType.XDigit, MaxLength = 4 };
        box.DisplayText("ff");
        // The hex display is upper case and zero-padded to MaxLength; empty text shows as "0000".
        Assert.Equal("00FF", box.Text);
        Assert.Equal(255L, box.toLong());
        box.Text = "";
        box.Leave(box, EventArgs.Empty);
        Assert.Equal("0000", box.Text);

        box = new ExTextBox { InputType = TextCheck.CharType.Date };
        box.DisplayText("2024/1/5");
        Assert.Equal("2024/01/05", box.Text);
        // The displayed date is zero-padded with slashes, while toString gives the yyyyMMdd form.
        Assert.Equal("20240105", box.toString());
        box = new ExTextBox { InputType = TextCheck.CharType.Time };
        box.DisplayText("8:30");
        Assert.Equal("08:30:00", box.Text);
        box = new ExTextBox { InputType = TextCheck.CharType.Digit, FormatString = "{0}00" };
        box.DisplayText("12");
        Assert.Equal("1200", box.Text);
        // FormatString is applied to the display, and toInt reads the displayed 1200, not the 12
        // that was passed in.
        Assert.Equal(1200, box.toInt());
    }

    [Fact]
    public void UpDownMoveFocusAndClickSelectsAll()
    {
        using (var form = new Form())
        {
            var first = new ExTextBox { Text = "1" };
            var box = new ExTextBox { Top = 30, InputType = TextCheck.CharType.HalfAlnum, MoveUpDownKey = true, SelectAllMode = true };
            var last = new ExTextBox { Top = 60 };
            form.Controls.AddRange(new Control[] { first, box, last });
            Ui.Show(form);
            box.Focus();
            Ui.Xdotool("type ab");
            Ui.Xdotool("key Down");
            // With MoveUpDownKey set, Down moves to the next box and Up to the previous one.
            Assert.True(last.Focused);
            Assert.Equal("", box.Text);
            box.Focus();
            Ui.Xdotool("key Up");
            Assert.True(first.Focused);

            box.Text = "abc";
            var p = box.PointToScreen(new System.Drawing.Point(3, 3));
            Ui.Xdotool("mousemove " + p.X + " " + p.Y + " click 1");
            // With SelectAllMode set, the first click selects all 3 characters, and a second click
            // inside the box clears the selection.
            Assert.Equal(3, box.SelectionLength);
            Ui.Xdotool("mousemove " + (p.X + 40) + " " + p.Y + " click 1");
            Assert.Equal(0, box.SelectionLength);
        }
    }

    [Fact]
    public void PasteIsAllowedRefusedOrChecked()
    {
        using (var form = new Form())
        {
            var box = new ExTextBox();
            form.Controls.Add(box);
            Ui.Show(form);
            box.Focus();
            System.Windows.Forms.Clipboard.SetText("42");
            box.Clipboard = false;
            Ui.Xdotool("key ctrl+v");
            // With Clipboard false, a paste leaves the box empty.
            Assert.Equal("", box.Text);
            box.Clipboard = true;
            bool refuse = true;
            // The handler sets disable from the captured refuse flag, so one subscription can
            // refuse the first paste and allow the second.
            box.ClipboardCheck += (ref Message m, ref bool disable) => disable = refuse;
            Ui.Xdotool("key ctrl+v");
            Assert.Equal("", box.Text);
            refuse = false;
            Ui.Xdotool("key ctrl+v");
            Assert.Equal("42", box.Text);
        }
    }
}
