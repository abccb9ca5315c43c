/*
 * Copies values between a set of named Windows Forms controls and either an object's public
 * properties or fields, found by reflection, or the columns of a DataRow, and tells whether the
 * user has edited them since. Callers first register control-name to member-name pairs with
 * JoinAdd. A load through ClassValueToControls or DataRowToControls then finds each control,
 * writes the value into it and records an AcceptData snapshot. Changed, ControlsToClassValue and
 * ControlsToDataRow work only from those snapshots, so they act on nothing until a load has run,
 * and each load replaces the previous snapshots. Conversion in both directions is chosen by the
 * control's exact type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Reflection;

namespace ExControl
{
    public class ControlJoinClass
    {
        /// <summary>
        /// Snapshot of one loaded pair: the control, both names, and the value it was loaded with,
        /// or the control's own reading for a blank value. Changed compares against this value, and
        /// the save methods take the member name from it.
        /// </summary>
        private class AcceptData
        {
            public Control ctrl;
            public string ControlName;
            public string PropertyName;
            public object Value;

            public AcceptData(Control ctrl, string ControlName, string PropertyName, object Value)
            {
                this.ctrl = ctrl;
                this.ControlName = ControlName;
                this.PropertyName = PropertyName;
                this.Value = Value;
            }
        }
        /// <summary>
        /// Filled only by the load methods, one entry per join pair, in the enumeration order of
        /// _join. It is cleared at the start of each load, so a load that throws partway keeps just
        /// the entries made before the throw.
        /// </summary>
        private List<AcceptData> _AcceptList = new List<AcceptData>();

        /// <summary>
        /// Keys are control names and values are member or column names. A Hashtable keeps one
        /// entry per key and does not enumerate in insertion order, so controls are loaded in no
        /// fixed sequence.
        /// </summary>
        private Hashtable _join = new Hashtable();

        /// <summary>
        /// Used only by JoinAdd(string); the overload taking a Control gets its own prefix as a
        /// parameter.
        /// </summary>
        private string _FirstString = "ctl_";

        public ControlJoinClass()
        {
        }

        /// <summary>
        /// Reads each recorded control back in the type of its snapshot and stops at the first
        /// value that object.Equals finds different. With no load yet, or an empty join, it returns
        /// false. Example: a TextBox loaded from a string property "abc" and edited to "abd" reads
        /// back "abd", which differs, so the result is true.
        /// </summary>
        public bool Changed()
        {
            bool Changed = false;

            Control ctrl;
            object oldvalue;
            object value;
            foreach (AcceptData wr in _AcceptList)
            {
                ctrl = wr.ctrl;
                // For a blank loaded value this is what the control showed after the load (see
                // _Accept); null when that control cannot be read.
                oldvalue = wr.Value;
                // control value        
                value = _GetValue(ctrl, oldvalue == null ? typeof(string) : oldvalue.GetType());

                if (!object.Equals(oldvalue, value))
                {
                    Changed = true;
                    break;
                }
            }

            return Changed;
        }

        public string FirstString
        {
            set
            {
                _FirstString = value;
            }
            get
            {
                return _FirstString;
            }
        }

        /// <summary>
        /// Drops the pairs only: snapshots from the last load stay, so Changed and the save methods
        /// still act on them until the next load.
        /// </summary>
        public void JoinClear()
        {
            _join.Clear();
        }

        /// <summary>
        /// クラスのプロパティと同じ名前のコントロールの対応
        /// </summary>
        /// <param name="ControlName">コントロール名</param>
        /// <param name="PropertyName">クラスのプロパティ名</param>
        public void JoinAdd(string ControlName, string PropertyName)
        {
            // Registering the same control name again replaces its member name.
            _join[ControlName] = PropertyName;
        }

        /// <summary>
        /// ctl_Name コントロール名からctl_を外した文字がプロパティ名
        /// </summary>
        public void JoinAdd(string Name)
        {
            // Example: with FirstString "ctl_", JoinAdd("Code") pairs control "ctl_Code" with
            // member "Code".
            string ControlName = FirstString + Name;
            JoinAdd(ControlName, Name);
        }

        /// <summary>
        /// ctl_Name コントロール名からctl_を外した文字がプロパティ名
        /// </summary>
        public void JoinAdd(Control topControl, string FirstString)
        {
            // Only direct children of topControl are scanned, not nested ones, and the FirstString
            // parameter hides the property of the same name.
            int iLen = FirstString.Length;
            string ControlName;
            string Name;
            foreach (Control cont in topControl.Controls)
            {
                ControlName = cont.Name;
                // IndexOf returning 0 means the name starts with the prefix, so "ctl_Code" with
                // prefix "ctl_" gives member "Code". An empty prefix matches every child and pairs
                // each one with its own name.
                if (ControlName.IndexOf(FirstString) == 0)
                {
                    Name = ControlName.Substring(iLen);
                    JoinAdd(ControlName, Name);
                }
            }
        }

        /// <summary>
        /// Searches only the given flat array, for example one from GetAllControls, and throws at
        /// the first join pair whose control is absent.
        /// </summary>
        public void ClassValueToControls(Control[] controls, object objClass)
        {
            _AcceptList.Clear();

            string ControlName;
            string PropertyName;
            Control ctrl;
            object value;
            foreach (DictionaryEntry de in _join)
            {
                ControlName = de.Key.ToString();
                PropertyName = de.Value.ToString();

                ctrl = ControlsFind(controls, ControlName);
                if (ctrl == null)
                    throw new ArgumentNullException("No " + ControlName + " control");

                value = ValueToControl(ctrl, objClass, PropertyName);

                _AcceptList.Add(_Accept(ctrl, ControlName, PropertyName, value));
            }
        }

        /// <summary>
        /// Works like the array overload, but Controls.Find with true searches every level below
        /// topControl. When several controls share a name, the first match is used.
        /// </summary>
        public void ClassValueToControls(Control topControl, object objClass)
        {
            _AcceptList.Clear();

            string ControlName;
            string PropertyName;
            Control[] ctrl;
            object value;
            foreach (DictionaryEntry de in _join)
            {
                ControlName = de.Key.ToString();
                PropertyName = de.Value.ToString();

                ctrl = topControl.Controls.Find(ControlName, true);

                if (ctrl.Length == 0)
                    throw new ArgumentNullException("No " + ControlName + " control");
                value = ValueToControl(ctrl[0], objClass, PropertyName);

                _AcceptList.Add(_Accept(ctrl[0], ControlName, PropertyName, value));
            }
        }

        /// <summary>
        /// Loads from a DataRow instead of an object: the value goes straight to the control, and a
        /// DBNull is stored in the snapshot as the control's current reading through _Accept.
        /// </summary>
        public void DataRowToControls(Control topControl, DataRow dataRow)
        {
            _AcceptList.Clear();

            string ControlName;
            string PropertyName;
            object value;
            Control[] ctrl;
            foreach (DictionaryEntry de in _join)
            {
                ControlName = de.Key.ToString();
                PropertyName = de.Value.ToString();

                ctrl = topControl.Controls.Find(ControlName, true);

                if (ctrl.Length == 0)
                    throw new ArgumentNullException("No " + ControlName + " control");
                // Indexing by a name that is not a column of the row's table throws, so every
                // joined member name must be a column.
                value = dataRow[PropertyName];
                _SetValue(ctrl[0], value);

                _AcceptList.Add(_Accept(ctrl[0], ControlName, PropertyName, value));
            }
        }

        /// <summary>
        /// Writes each snapshot's control into the member of the same name on objClass, which need
        /// not be the instance that was loaded. Pairs added after the last load are not written.
        /// </summary>
        public void ControlsToClassValue( object objClass)
        {
            foreach (AcceptData wr in _AcceptList)
            {
                ControlToValue(wr.ctrl, objClass, wr.PropertyName);
            }
        }

        public void ControlsToDataRow(DataRow dataRow)
        {
            Control ctrl;
            string PropertyName;
            Type dataType;
            foreach (AcceptData wr in _AcceptList)
            {
                ctrl = wr.ctrl;
                PropertyName = wr.PropertyName;
                // Each control is read in its column's DataType, so a TextBox bound to an int
                // column goes through the ExLib conversion before assignment.
                dataType = dataRow.Table.Columns[PropertyName].DataType;

                dataRow[PropertyName] = _GetValue(ctrl, dataType);
            }
        }

        /// <summary>
        /// Looks up a public property first and a public field only if none exists, and throws when
        /// neither is found. The control is read in that member's declared type.
        /// </summary>
        public void ControlToValue(Control ctrl, object objClass, string PropertyName)
        {
            PropertyInfo pinfo = objClass.GetType().GetProperty(PropertyName);
            if (pinfo != null)
            {
                object value = _GetValue(ctrl, pinfo.PropertyType);
                pinfo.SetValue(objClass, value, null);
            }
            else
            {
                FieldInfo finfo = objClass.GetType().GetField(PropertyName);
                if (finfo != null)
                {
                    object value = _GetValue(ctrl, finfo.FieldType);
                    finfo.SetValue(objClass, value);
                }
                else
                    throw new ArgumentNullException("No " + PropertyName + " Name");
            }
        }

        /// <summary>
        /// Reads the member in the same property-then-field order, pushes it into the control and
        /// returns the raw value so the caller can snapshot it.
        /// </summary>
        public object ValueToControl(Control ctrl, object objClass, string PropertyName)
        {
            object value = null;
            if (!_GetProperty(objClass, PropertyName, ref value))
            {
                throw new ArgumentNullException("No " + PropertyName + " Name");
            }

            _SetValue(ctrl, value);
            return value;
        }

        #region アクセス
        /// <summary>
        /// Dispatches on the exact runtime type name, so a class derived from one of these controls
        /// under another name is left untouched. A null value leaves the control as it was.
        /// </summary>
        private void _SetValue(Control ctrl, object value)
        {
            Type t = ctrl.GetType();

            if (value == null)
                return;

            if (t.Name == "TextBox")
            {
                ((TextBox)ctrl).Text = value.ToString();
            }
            else if (t.Name == "ComboBox")
            {
                if (value is string)
                {
                    // FindString matches the first item whose text starts with the value, ignoring
                    // case. It gives -1 when none does, which clears the selection.
                    int idx = ((ComboBox)ctrl).FindString(value.ToString());
                    ((ComboBox)ctrl).SelectedIndex = idx;
                }
                else
                {
                    // Any integer type gives the index; DBNull clears the selection.
                    ((ComboBox)ctrl).SelectedIndex = value is DBNull ? -1 : Convert.ToInt32(value);
                }
            }
            else if (t.Name == "ListBox")
            {
                if (value is string)
                {
                    int idx = ((ListBox)ctrl).FindString(value.ToString());
                    ((ListBox)ctrl).SelectedIndex = idx;
                }
                else
                {
                    ((ListBox)ctrl).SelectedIndex = value is DBNull ? -1 : Convert.ToInt32(value);
                }
            }
            else if (t.Name == "CheckBox")
            {
                // Only a real bool changes the check; DBNull or any other type leaves the box as
                // it was.
                if (typeof(bool).Equals(value.GetType()))
                {
                    ((CheckBox)ctrl).Checked = (bool)value;
                }
            }
            else if (t.Name == "RichTextBox")
            {
                ((RichTextBox)ctrl).Text = value.ToString();
            }
            else if (t.Name == "ExRadioBox")
            {
                // DBNull gives -1, which ExRadioBox ignores, keeping its selection.
                ((ExControl.ExRadioBox)ctrl).SelectedIndex = value is DBNull ? -1 : Convert.ToInt32(value);
            }
            else if (t.Name == "ExTextBox")
            {
                ((ExControl.ExTextBox)ctrl).Text = value.ToString();
            }
        }

        /// <summary>
        /// Converts the control's content to dataType through the branch for its exact type name.
        /// Any control and type pairing not listed returns null, for example a TextBox asked for
        /// bool or a CheckBox asked for string.
        /// </summary>
        private object _GetValue(Control ctrl, Type dataType)
        {
            Type t = ctrl.GetType();

            object value = null;

            if (t.Name == "TextBox")
            {
                if (typeof(string).Equals(dataType))
                {
                    value = ((TextBox)ctrl).Text;
                }
                else if (typeof(Int16).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toShort(((TextBox)ctrl).Text);
                }
                else if (typeof(int).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toInt(((TextBox)ctrl).Text);
                }
                else if (typeof(long).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toLong(((TextBox)ctrl).Text);
                }
                else if (typeof(float).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toFloat(((TextBox)ctrl).Text);
                }
                else if (typeof(double).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toDouble(((TextBox)ctrl).Text);
                }
                else if (typeof(decimal).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toDecimal(((TextBox)ctrl).Text);
                }
                else if (typeof(DateTime).Equals(dataType))
                {
                    value = ExLib.Sys.Mathematics.toDateTime(((TextBox)ctrl).Text);
                }
            }
            else if (t.Name == "ComboBox")
            {
                if (typeof(string).Equals(dataType))
                {
                    value = ((ComboBox)ctrl).Text;
                }
                else if (typeof(Int16).Equals(dataType) || typeof(int).Equals(dataType) || typeof(long).Equals(dataType))
                {
                    // For any integer target type the selected index is returned in that type, with
                    // -1 when nothing is selected.
                    value = Convert.ChangeType(((ComboBox)ctrl).SelectedIndex, dataType);
                }
                else
                {
                    // For any other target type, the selected item's Value property or field is
                    // read by reflection. With no selection, or an item lacking that member, the
                    // result stays null.
                    object wr = ((ComboBox)ctrl).SelectedItem;
                    if (wr != null)
                        _GetProperty(wr, "Value", ref value);
                }

            }
            else if (t.Name == "ListBox")
            {
                if (typeof(string).Equals(dataType))
                {
                    value = ((ListBox)ctrl).Text;
                }
                else if (typeof(Int16).Equals(dataType) || typeof(int).Equals(dataType) || typeof(long).Equals(dataType))
                {
                    value = Convert.ChangeType(((ListBox)ctrl).SelectedIndex, dataType);
                }
                else
                {
                    object wr = ((ListBox)ctrl).SelectedItem;
                    if (wr != null)
                        _GetProperty(wr, "Value", ref value);
                }
            }
            else if (t.Name == "CheckBox")
            {
                if (typeof(bool).Equals(dataType))
                {
                    value = ((CheckBox)ctrl).Checked;
                }
            }
            else if (t.Name == "RichTextBox")
            {
                // Returns the text whatever dataType asks for.
                value = ((RichTextBox)ctrl).Text;
            }
            else if (t.Name == "ExRadioBox")
            {
                // The index comes in the member's or column's type (int for an int? member).
                value = Convert.ChangeType(((ExControl.ExRadioBox)ctrl).SelectedIndex, Nullable.GetUnderlyingType(dataType) ?? dataType);
            }
            else if (t.Name == "ExTextBox")
            {
                // The ExTextBox is read through a TextBox cast, and ExLib's toObject converts its
                // text to dataType.
                value = ExLib.Sys.Mathematics.toObject(((TextBox)ctrl).Text, dataType);
            }
            return value;
        }

        /// <summary>
        /// プロパティ名から値を返します
        /// </summary>
        private bool _GetProperty(object obj, string PropertyName, ref object value)
        {
            // A property wins over a field of the same name. When neither exists, value keeps what
            // the caller passed in and false is returned.
            PropertyInfo pinfo = obj.GetType().GetProperty(PropertyName);
            if (pinfo != null)
            {
                value = pinfo.GetValue(obj, null);
                return true;
            }
            else
            {
                FieldInfo finfo = obj.GetType().GetField(PropertyName);
                if (finfo != null)
                {
                    value = finfo.GetValue(obj);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors _GetProperty for writing. No conversion is made, so value must already fit the
        /// member's type, and false means nothing was set.
        /// </summary>
        private bool _SetProperty(object obj, string PropertyName, object value)
        {
            PropertyInfo pinfo = obj.GetType().GetProperty(PropertyName);
            if (pinfo != null)
            {
                pinfo.SetValue(obj, value, null);
                return true;
            }
            else
            {
                FieldInfo finfo = obj.GetType().GetField(PropertyName);
                if (finfo != null)
                {
                    finfo.SetValue(obj, value);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A blank loaded value (null, DBNull or "") has no type to read the control back in, and
        /// a CheckBox or ExRadioBox keeps its state through it, so what the control shows after
        /// the load is kept in its place for Changed.
        /// </summary>
        private AcceptData _Accept(Control ctrl, string ControlName, string PropertyName, object value)
        {
            // Example: DBNull for a TextBox has already set its text to "", so "" is kept. For a
            // CheckBox, its current Checked bool is kept instead.
            if (_IsNullOrEmpty(value))
                value = _GetValue(ctrl, ctrl is CheckBox ? typeof(bool) : typeof(string));
            return new AcceptData(ctrl, ControlName, PropertyName, value);
        }

        private bool _IsNullOrEmpty(object obj)
        {
            if (obj == null) 
                return true;
            // DBNull.ToString() returns an empty string, so DBNull counts as blank here, as does
            // any object whose ToString is empty.
            if (obj.ToString() == "")
                return true;
            return false;
        }
        #endregion

        #region ファインド
        /// <summary>
        /// Depth-first: each control is followed by all of its descendants before its next sibling.
        /// topControl itself is not included.
        /// </summary>
        public static Control[] GetAllControls(Control topControl)
        {
            ArrayList AllControls = new ArrayList();


            foreach (Control ctl in topControl.Controls)
            {
                AllControls.Add(ctl);
                AllControls.AddRange(ControlJoinClass.GetAllControls(ctl));
            }
            return (Control[])AllControls.ToArray(typeof(System.Windows.Forms.Control));

        }

        /// <summary>
        /// Returns the first control whose Name equals ControlName exactly (case-sensitive), or
        /// null when none does.
        /// </summary>
        public static Control ControlsFind(Control[] Ctrls, string ControlName)
        {
            Control ctrl = null;
            foreach (Control wr in Ctrls)
            {
                if (wr.Name == ControlName)
                {
                    ctrl = wr;
                    break;
                }
            }
            return ctrl;
        }
        #endregion
        
    }
}
