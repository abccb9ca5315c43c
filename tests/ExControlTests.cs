/*
 * xUnit tests for ExControl's controls and for ControlJoinClass. The UI tests show a real form,
 * pass Ui.Xdotool command strings such as "type ..." or "key Return", and then assert on text,
 * caret, focus or selection. The others set properties directly. JoinForm builds a form whose
 * ctl_-prefixed controls match Person's members. The two join tests load that form from a Person
 * or from a DataRow, edit it, and write the values back.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ExControl;
using ExLib.Sys;
using Xunit;

public class ExControlTests
{
    [Fact]
    public void RichTextBoxCapsTheCaretsLine()
    {
        using (var form = new Form())
        {
            var rich = new ExRichTextBox { ColumnLength = 5, Height = 60 };
            form.Controls.Add(rich);
            Ui.Show(form);
            rich.Focus();
            Ui.Xdotool("type abcdefgh");
            // Of the eight typed letters only the first five remain, so ColumnLength = 5 caps the
            // line being typed.
            Assert.Equal("abcde", rich.Text);
            // The cap is the caret's line's: a long first line leaves the second free.
            rich.Text = "abcdefgh\nxy";
            // The caret goes to the end of "xy", which is 2 long, so only 3 of the six typed z's
            // fit in its 5-column cap.
            rich.SelectionStart = rich.TextLength;
            Ui.Xdotool("type zzzzzz");
            Assert.Equal("abcdefgh\nxyzzz", rich.Text);

            rich.Text = "abc\nde";
            rich.SelectionStart = 1;
            Assert.Equal(4, rich.CaretPositeonLength());
            Assert.Equal(new Point(2, 1), rich.CaretPositeon());
            rich.SelectionStart = 6;
            Assert.Equal(2, rich.CaretPositeonLength());
            Assert.Equal(new Point(3, 2), rich.CaretPositeon());
        }
    }

    [Fact]
    public void RadioBoxSelectionFollowsAClick()
    {
        using (var form = new Form())
        {
            var radio = new ExRadioBox { Column = 2, Size = new Size(200, 90) };
            radio.AddItem("Small", "S");
            radio.AddItem("Medium", "M");
            radio.AddItem("Large", "L");
            form.Controls.Add(radio);
            Ui.Show(form);
            int checkedCount = 0;
            radio.Checked += (s, e) => checkedCount++;
            Control large = radio.Controls[2];
            // With Column = 2, the third button is expected on a second row, below the second
            // button.
            Assert.True(large.Top > radio.Controls[1].Top);
            // The click lands 5 pixels in from the button's left edge, halfway down, converted to
            // screen coordinates.
            Point p = large.PointToScreen(new Point(5, large.Height / 2));
            Ui.Xdotool("mousemove " + p.X + " " + p.Y + " click 1");
            // One click is expected to raise Checked exactly once and select index 2 with its key
            // code.
            Assert.Equal(1, checkedCount);
            Assert.Equal(2, radio.SelectedIndex);
            Assert.Equal("L", radio.SelectedKeyCode);
        }
    }

    [Fact]
    public void RadioBoxFindsKeyCodes()
    {
        var radio = new ExRadioBox();
        radio.AddItem("A", 10);
        radio.AddItem("B");
        radio.AddItem("C", 30);
        // FindKeyCode returns the index of the item with that key. The item added without a key is
        // found by null, and an absent key gives -1.
        Assert.Equal(2, radio.FindKeyCode(30));
        Assert.Equal(1, radio.FindKeyCode(null));
        Assert.Equal(-1, radio.FindKeyCode(20));
        radio.SelectedIndex = 2;
        Assert.Equal(30, radio.SelectedKeyCode);
        // An index past the end is expected to land on the last button, 2, and check it.
        radio.SelectedIndex = 5;
        Assert.Equal(2, radio.SelectedIndex);
        Assert.True(((RadioButton)radio.Controls[2]).Checked);
        // A new layout disposes the buttons it replaces.
        Control old = radio.Controls[0];
        radio.AddItem("D");
        Assert.True(old.IsDisposed);
    }

    [Fact]
    public void DataGridViewEnterMovesToTheNextCell()
    {
        using (var form = new Form())
        {
            // EnterMove is set so that Return moves between cells instead of only committing an
            // edit.
            var grid = new ExDataGridView { EnterMove = true, ColumnCount = 2, Size = new Size(250, 120) };
            grid.Rows.Add("a", "b");
            grid.Rows.Add("c", "d");
            form.Controls.Add(grid);
            Ui.Show(form);
            grid.Focus();
            grid.CurrentCell = grid[0, 0];
            Ui.Xdotool("key Return");
            // CurrentCellAddress is (column, row). Return from (0,0) goes right to (1,0), and from
            // the last column it wraps to (0,1).
            Assert.Equal(new Point(1, 0), grid.CurrentCellAddress);
            Ui.Xdotool("key Return");
            Assert.Equal(new Point(0, 1), grid.CurrentCellAddress);
            // Return is expected to move on even while a cell is being edited.
            grid.BeginEdit(true);
            Ui.Xdotool("key Return");
            Assert.Equal(new Point(1, 1), grid.CurrentCellAddress);
        }
    }

    /// <summary>
    /// Name is a property and the rest are fields, so the join is tested on both kinds of member;
    /// Note stays null unless set.
    /// </summary>
    public class Person
    {
        public string Name { get; set; }
        public int Age;
        public double Rate;
        public bool Member;
        public int Kind;
        public string Note;
        public long Size;
        public decimal Price;
    }

    static Form JoinForm()
    {
        var form = new Form();
        form.Controls.Add(new TextBox { Name = "ctl_Name" });
        form.Controls.Add(new ExTextBox { Name = "ctl_Age" });
        form.Controls.Add(new ExTextBox { Name = "ctl_Rate", InputType = TextCheck.CharType.Realnum });
        form.Controls.Add(new CheckBox { Name = "ctl_Member" });
        var radio = new ExRadioBox { Name = "ctl_Kind" };
        radio.AddItem("A");
        radio.AddItem("B");
        form.Controls.Add(radio);
        form.Controls.Add(new TextBox { Name = "ctl_Note" });
        // For this list the tests expect a numeric member to select an item by position, so Size 2
        // selects "L".
        var size = new ComboBox { Name = "ctl_Size", DropDownStyle = ComboBoxStyle.DropDownList };
        size.Items.AddRange(new object[] { "S", "M", "L" });
        form.Controls.Add(size);
        form.Controls.Add(new TextBox { Name = "ctl_Price" });
        // This name has no ctl_ prefix and matches no Person member.
        form.Controls.Add(new TextBox { Name = "other" });
        return form;
    }

    [Fact]
    public void ControlJoinClassLoadsAndWritesBackAClass()
    {
        using (var form = JoinForm())
        {
            var person = new Person { Name = "Taro", Age = 30, Rate = 1.5, Member = true, Kind = 1, Size = 2, Price = 9.5m };
            var join = new ControlJoinClass();
            join.JoinAdd(form, "ctl_");
            join.ClassValueToControls(form, person);
            Assert.Equal("Taro", form.Controls["ctl_Name"].Text);
            Assert.Equal("30", form.Controls["ctl_Age"].Text);
            Assert.Equal(1, ((ExRadioBox)form.Controls["ctl_Kind"]).SelectedIndex);
            // Kind 1 and Size 2 are expected to become selected indexes.
            Assert.Equal(2, ((ComboBox)form.Controls["ctl_Size"]).SelectedIndex);
            // A null Note leaves its box empty, which is no change; text in it is.
            Assert.False(join.Changed());
            form.Controls["ctl_Note"].Text = "memo";
            Assert.True(join.Changed());

            form.Controls["ctl_Age"].Text = "31";
            ((CheckBox)form.Controls["ctl_Member"]).Checked = false;
            ((ComboBox)form.Controls["ctl_Size"]).SelectedIndex = 0;
            Assert.True(join.Changed());
            // Name, Rate and Price were not edited, and the asserts expect them unchanged after
            // the write-back.
            join.ControlsToClassValue(person);
            Assert.Equal(31, person.Age);
            Assert.False(person.Member);
            Assert.Equal("Taro", person.Name);
            Assert.Equal(1.5, person.Rate);
            Assert.Equal(0L, person.Size);
            Assert.Equal(9.5m, person.Price);
        }
    }

    [Fact]
    public void ControlJoinClassLoadsAndWritesBackADataRow()
    {
        using (var form = JoinForm())
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            table.Columns.Add("Rate", typeof(double));
            table.Columns.Add("Note", typeof(string));
            table.Columns.Add("Size", typeof(int));
            table.Columns.Add("Price", typeof(decimal));
            table.Columns.Add("Member", typeof(bool));
            table.Columns.Add("Kind", typeof(int));
            // The null cells hold DBNull, so Note, Size, Member and Kind start with no value.
            DataRow row = table.Rows.Add("Hanako", 20, 2.5, null, null, 120.5m, null, null);
            var join = new ControlJoinClass();
            // A column name alone is expected to reach the control named ctl_ plus that name, as
            // the asserts on ctl_Name and ctl_Rate show. Age is joined by an explicit control
            // name.
            join.JoinAdd("Name");
            join.JoinAdd("ctl_Age", "Age");
            join.JoinAdd("Rate");
            join.JoinAdd("Note");
            join.JoinAdd("Size");
            join.JoinAdd("Price");
            join.JoinAdd("Member");
            join.JoinAdd("Kind");
            join.DataRowToControls(form, row);
            Assert.Equal("Hanako", form.Controls["ctl_Name"].Text);
            Assert.Equal("2.5", form.Controls["ctl_Rate"].Text);
            // A null Size leaves the list with no selection, -1.
            Assert.Equal(-1, ((ComboBox)form.Controls["ctl_Size"]).SelectedIndex);
            // Null columns left as they were loaded are no change; a check is.
            Assert.False(join.Changed());
            ((CheckBox)form.Controls["ctl_Member"]).Checked = true;
            Assert.True(join.Changed());

            form.Controls["ctl_Name"].Text = "Yoko";
            form.Controls["ctl_Rate"].Text = "3.25";
            Assert.True(join.Changed());
            // The write-back is expected to store typed values: the string "Yoko", the double
            // 3.25, and true for the check box. Age keeps 20.
            join.ControlsToDataRow(row);
            Assert.Equal("Yoko", row["Name"]);
            Assert.Equal(20, row["Age"]);
            Assert.Equal(3.25, row["Rate"]);
            Assert.Equal(120.5m, row["Price"]);
            Assert.Equal(true, row["Member"]);
        }
    }
}
