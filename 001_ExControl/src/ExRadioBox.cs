/*
 * Lays out one RadioButton per item in a grid inside a GroupBox and exposes the chosen button as
 * an index, with an optional key code kept in a parallel array. Changing Items, Column, Offset or
 * Size, or calling AddItem or Clear, disposes the buttons and rebuilds the whole grid through
 * _RadioLayout, which then re-checks the button at the stored index. The stored index changes only
 * through the SelectedIndex setter and the buttons' Click handler, and the Checked event follows a
 * click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ExControl
{
    /// <summary>
    /// ラジオボタンコントロール
    /// </summary>
    [ToolboxBitmap(typeof(GroupBox))]
    public class ExRadioBox : System.Windows.Forms.GroupBox
    {
        /// <summary>
        /// Kept in range by the SelectedIndex setter whenever items exist. After Clear it keeps its
        /// old value until a later layout resets an out-of-range index to 0.
        /// </summary>
        private int s_SelectedIndex;
        private int s_Column = 1;
        private Point s_Offset;
        private RadioButton[] s_RadioButton;
        private string[] s_ItemName = new string[0];
        /// <summary>
        /// Stays the same length as s_ItemName through AddItem, Clear and Items. A null entry means
        /// no key code was given.
        /// </summary>
        private object[] s_KeyCode = new object[0];

        public ExRadioBox()
        {
            s_Offset.X = 12;
            s_Offset.Y = 12;

            _RadioLayout();

            // With no items yet, the setter only keeps index 0 and touches no button.
            this.SelectedIndex = 0;
        }

        [Description("クリックされた後よびだします。"),
            Category("アクション"),
            Browsable(true)]
        public event System.EventHandler Checked;

        protected virtual void OnChecked(object sender, EventArgs e)
        {
            if (Checked != null)
            {
                Checked(this, e);
            }
        }

        [Browsable(true),
            Category("追加属性"),
            ReadOnly(false),
            Description("項目表示開始位置のオフセットを取得及び設定します。")]
        public System.Drawing.Point Offset
        {
            get
            {
                return s_Offset;
            }
            set
            {
                s_Offset = value;
                _RadioLayout();
            }
        }

        [Browsable(true),
            ReadOnly(false),
            Description("グループボックス内に表示する項目を取得及び設定します。"),
            Category("追加属性")]
        public string[] Items
        {
            get
            {
                return s_ItemName;
            }
            set
            {
                s_ItemName = value;
                s_KeyCode = new object[value.Length];
                _RadioLayout();
                // Setting Items replaces every key code with null and re-applies the stored index,
                // which falls back to 0 if it now lies past the new list.
                this.SelectedIndex = s_SelectedIndex;
            }
        }

        [ReadOnly(false),
            Description("グループボックスのサイズを取得及び設定します。"),
            Category("追加属性"),
            Browsable(true)]
        public new Size Size
        {
            get
            {
                // Reading Size also rebuilds all buttons from the current height and width.
                _RadioLayout();
                return base.Size;
            }
            set
            {
                base.Size = value;
                _RadioLayout();
            }
        }

        [Description("グループボックス内の選択された項目を取得及び設定します。"),
            Category("追加属性"),
            Browsable(true),
            ReadOnly(false)]
        public int SelectedIndex
        {
            get
            {
                return s_SelectedIndex;
            }
            set
            {
                // Example with three items: setting 5 or -1 is ignored and the current index
                // stays. If Items later shrinks below the stored index, it resets to 0. Checking a
                // button unchecks its siblings in the same container.
                if (0 <= value && value < s_ItemName.Length)
                    s_SelectedIndex = value;
                if (s_SelectedIndex < 0 || s_ItemName.Length <= s_SelectedIndex)
                    s_SelectedIndex = 0;

                if (0 < s_ItemName.Length)
                    s_RadioButton[s_SelectedIndex].Checked = true;

            }
        }

        [Description("選択されている項目のキーコードを取得します。"),
            Browsable(true),
            ReadOnly(false),
            Category("追加属性")]
        public object SelectedKeyCode
        {
            get
            {
                // With no items s_KeyCode is empty and this index throws; an item added without a
                // key code gives null.
                return s_KeyCode[s_SelectedIndex];
            }
        }

        [Category("追加属性"),
            ReadOnly(false),
            Description("横方向の項目数を取得及び設定します。"),
            Browsable(true)]
        public int Column
        {
            get
            {
                return s_Column;
            }
            set
            {
                // Zero or negative column counts are ignored.
                if (0 < value)
                {
                    s_Column = value;
                    _RadioLayout();
                }
            }
        }

        #region 下請け
        private void _RadioLayout()
        {
            // The buttons of the last layout are disposed with their handlers; Dispose also takes
            // each one out of Controls.
            if (s_RadioButton != null)
                foreach (RadioButton old in s_RadioButton) old.Dispose();

            if (s_ItemName.Length == 0)
            {
                // s_RadioButton keeps its old, disposed array here, so later code that indexes it
                // must check the item count.
                this.Controls.Clear();
                return;
            }

            int n = s_ItemName.Length;

            this.SuspendLayout();
            s_RadioButton = new RadioButton[n];

            int top;
            int left;
            int m;
            // m is the row count, n divided by Column rounded up, and the row and column pitches
            // share out the box size less the offset. Example: 5 items, Column 2, a 200 by 100 box
            // and offset (12,12) give 3 rows, a pitch of 94 across and 29 down, so item 4 lands at
            // (12, 70).
            m = n / s_Column;
            if (0 < n % s_Column) m++;
            top = (this.Height - s_Offset.Y) / m;
            left = (this.Width - s_Offset.X) / s_Column;

            int i;
            int h = 0;
            m = 0;
            for (i = 0; i < n; i++)
            {

                s_RadioButton[i] = new RadioButton();
                s_RadioButton[i].AutoSize = true;
                s_RadioButton[i].Location = new System.Drawing.Point(s_Offset.X + left * h, s_Offset.Y + top * m);
                // Button names are the box name plus the index, so a box named "rb" gets "rb0",
                // "rb1" and so on.
                s_RadioButton[i].Name = this.Name + i.ToString();
                s_RadioButton[i].TabIndex = 1 + i;
                s_RadioButton[i].TabStop = true;
                s_RadioButton[i].Text = s_ItemName[i];
                s_RadioButton[i].UseVisualStyleBackColor = true;
                // Click is what updates the stored index after a user choice and raises Checked.
                s_RadioButton[i].Click += new EventHandler(Click);
                h++;
                if (s_Column <= h)
                {
                    h = 0;
                    m++;
                }

            }

            this.Controls.Clear();
            this.Controls.AddRange(s_RadioButton);
            this.ResumeLayout(false);
            this.PerformLayout();

            // Re-applies the stored index to the new buttons, since they are all created
            // unchecked.
            this.SelectedIndex = s_SelectedIndex;

            if (this.IsHandleCreated && this.Visible)
                this.Invalidate();
        }
        #endregion

        /// <summary>
        /// Rebuilds the layout, so the old buttons leave the screen with the items.
        /// </summary>
        public void Clear()
        {
            Array.Resize<string>(ref s_ItemName, 0);
            Array.Resize<object>(ref s_KeyCode, 0);
            _RadioLayout();
        }

        public void AddItem(string item)
        {
            AddItem(item, null);
        }

        public void AddItem(string item, object KeyCode)
        {
            // Appends to both arrays together so that text and key code at each index stay paired,
            // then rebuilds the whole grid.
            int idx = s_ItemName.Length;
            Array.Resize<string>(ref s_ItemName, idx + 1);
            s_ItemName[idx] = item;

            Array.Resize<object>(ref s_KeyCode, idx + 1);
            s_KeyCode[idx] = KeyCode;

            _RadioLayout();
            this.SelectedIndex = s_SelectedIndex;
        }

        public int FindKeyCode(object KeyCode)
        {
            // Returns the first index whose key code equals the argument by object.Equals, or -1.
            // Searching for null finds the first item added without a key code.
            int idx = -1;
            
            int i=0;
            foreach(object s in s_KeyCode)
            {
                if (object.Equals(s, KeyCode))
                {
                    idx = i;
                    break;
                }
                i++;
            }

            return idx;
        }

        #region イベント
        private void CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < s_RadioButton.Length; i++)
            {
                if (s_RadioButton[i].Checked)
                {
                    s_SelectedIndex = i;
                    break;
                }
            }
            OnChecked(this, e);
        }

        private void Click(object sender, EventArgs e)
        {
            // Scans for the checked button rather than using sender, and raises Checked with the
            // box itself as sender.
            for (int i = 0; i < s_RadioButton.Length; i++)
            {
                if (s_RadioButton[i].Checked)
                {
                    s_SelectedIndex = i;
                    break;
                }
            }
            OnChecked(this, e);
        }
        #endregion
    }
}
