/*
 * Builds a window of ExControl input controls, one for each Order field, each named ctl_ plus that
 * field's name. ControlJoinClass fills the controls from an Order, and the Save button copies them
 * back and prints the result. Add names, places and registers each control, stacking them
 * downward. The constructor calls JoinAdd only after every control exists, and loads the Order
 * after that.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ExControl;
using ExLib.Sys;

// ExControl's example: a form of ExControl's controls joined to an Order by ControlJoinClass.
public class Order
{
    public int Count = 10;
    public double Price = 3.14;
    public string Code = "00FF";
    public string Date = "2024/01/05";
    public string Time = "08:30:00";
    public string Name = "山田太郎";
    public string Kana = "やまだたろう";
    public int Kind = 1;

    public override string ToString()
    {
        return string.Format("Count={0} Price={1} Code={2} Date={3} Time={4} Name={5} Kana={6} Kind={7}",
            Count, Price, Code, Date, Time, Name, Kana, Kind);
    }
}

public class OrderForm : Form
{
    private readonly Order _order = new Order();
    private readonly ControlJoinClass _join = new ControlJoinClass();
    /// <summary>
    /// This is the y position for the next control. Add moves it down by the control's height plus
    /// a 6-pixel gap: a default 22-high box placed at 10 moves it to 38.
    /// </summary>
    private int _top = 10;

    private T Add<T>(T ctrl, string name, int height = 22) where T : Control
    {
        ctrl.Name = name;
        ctrl.SetBounds(10, _top, 260, height);
        _top += height + 6;
        Controls.Add(ctrl);
        return ctrl;
    }

    /// <summary>
    /// Every typed box moves on with Enter and cancels with Esc. Only the character kind differs
    /// between them.
    /// </summary>
    private ExTextBox Box(string name, TextCheck.CharType kind)
    {
        return Add(new ExTextBox { InputType = kind, MoveEnterKey = true, CancelEscKey = true }, name);
    }

    public OrderForm()
    {
        Text = "ExControl example";
        ClientSize = new Size(280, 490);
        var count = Box("ctl_Count", TextCheck.CharType.Digit);
        // MIN and MAX are given as text; for a Digit box they are compared as numbers.
        count.MIN = "1";
        count.MAX = "100";
        Box("ctl_Price", TextCheck.CharType.Realnum).SmallNumberDigit = 2;
        Box("ctl_Code", TextCheck.CharType.XDigit).MaxLength = 4;
        Box("ctl_Date", TextCheck.CharType.Date);
        Box("ctl_Time", TextCheck.CharType.Time);
        var name = Add(new TextBox(), "ctl_Name");
        new Imm(name, Add(new TextBox(), "ctl_Kana"));
        var kind = Add(new ExRadioBox { Text = "Kind", Column = 2 }, "ctl_Kind", 80);
        kind.AddItem("Small", "S");
        kind.AddItem("Medium", "M");
        kind.AddItem("Large", "L");
        kind.Checked += (s, e) => Console.WriteLine("Kind: {0} {1}", kind.SelectedIndex, kind.SelectedKeyCode);
        // Its name has no ctl_ prefix, and Order has no such field.
        Add(new ExRichTextBox { ColumnLength = 10 }, "note", 50);
        var grid = Add(new ExDataGridView { EnterMove = true, ColumnCount = 2 }, "grid", 100);
        grid.Rows.Add("a", "b");
        grid.Rows.Add("c", "d");
        var save = Add(new Button { Text = "Save" }, "save", 26);
        save.Click += (s, e) =>
        {
            // This writes into the same _order instance the constructor loaded from, so the
            // printout shows the edited values.
            _join.ControlsToClassValue(_order);
            Console.WriteLine(_order + " Changed=" + _join.Changed());
        };
        _join.JoinAdd(this, "ctl_");
        _join.ClassValueToControls(this, _order);
    }

    /// <summary>
    /// The Windows Forms message loop and clipboard access need a single-threaded apartment.
    /// </summary>
    [STAThread]
    static void Main()
    {
        Application.Run(new OrderForm());
    }
}
