// Stand-in for DevExpress WinForms editors (XtraEditors), written on plain WinForms controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum DefaultBoolean { True, False, Default }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, Ellipsis }

    public enum TextEditStyles { Standard, DisableTextEditor }

    public class EditorButton
    {
        public ButtonPredefines Kind { get; }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
    }

    public class RadioGroupItem
    {
        public object Value { get; set; }
        public string Description { get; set; }

        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }
    }

    /// <summary>
    /// Items of a combo box; owners are told of every change.
    /// </summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        internal event Action Changed;

        public void AddRange(ICollection items)
        {
            foreach (object item in items)
            {
                Items.Add(item);
            }
            Changed?.Invoke();
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); Changed?.Invoke(); }
    }

    public class ChangingEventArgs : CancelEventArgs
    {
        public object OldValue { get; }
        public object NewValue { get; set; }

        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings of an editor; a tree cell is edited through the control it creates.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool _readOnly;

        public string Name { get; set; }
        public bool AutoHeight { get; set; }
        public object Tag { get; set; }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public event ChangingEventHandler EditValueChanging;
        internal event Action ReadOnlyChanged;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; ReadOnlyChanged?.Invoke(); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e)
        {
            EditValueChanging?.Invoke(sender, e);
        }

        internal virtual Control CreateEditor(object value)
        {
            return new TextBox { Text = Convert.ToString(value) };
        }

        internal virtual object GetEditorValue(Control editor)
        {
            return editor.Text;
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption;
        internal event Action CaptionChanged;

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; CaptionChanged?.Invoke(); }
        }
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        public bool IsFloatValue { get; set; } = true;
        public MaskProperties Mask { get; } = new MaskProperties();
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }

        /// <summary>
        /// Mask.EditMask is never read: float values always show 4 decimal places and others show
        /// 0. DevExpress formats the value by the mask instead.
        /// </summary>
        internal override Control CreateEditor(object value)
        {
            NumericUpDown spin = new NumericUpDown
            {
                DecimalPlaces = IsFloatValue ? 4 : 0,
                Minimum = MaxValue > MinValue ? MinValue : decimal.MinValue,
                Maximum = MaxValue > MinValue ? MaxValue : decimal.MaxValue
            };
            decimal d;
            if (decimal.TryParse(Convert.ToString(value), out d))
            {
                spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, d));
            }
            return spin;
        }

        internal override object GetEditorValue(Control editor)
        {
            decimal d = ((NumericUpDown)editor).Value;
            return IsFloatValue ? (object)(double)d : (int)d;
        }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public TextEditStyles TextEditStyle { get; set; }
        /// <summary>
        /// UseSystemPasswordChar is stored but never applied, so the text stays readable, whereas
        /// DevExpress masks the characters when this is set.
        /// </summary>
        public bool UseSystemPasswordChar { get; set; }

        internal override Control CreateEditor(object value)
        {
            ComboBox combo = new ComboBox
            {
                DropDownStyle = TextEditStyle == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown
            };
            combo.Items.AddRange(Items.ToArray());
            combo.SelectedIndex = Items.IndexOf(value);
            if (combo.SelectedIndex < 0 && combo.DropDownStyle == ComboBoxStyle.DropDown)
            {
                combo.Text = Convert.ToString(value);
            }
            return combo;
        }

        internal override object GetEditorValue(Control editor)
        {
            ComboBox combo = (ComboBox)editor;
            return combo.SelectedItem ?? combo.Text;
        }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        /// <summary>
        /// Columns is never read, and BuildButtons stacks every item in one column 24 pixels apart,
        /// whereas DevExpress lays the items out in that many columns.
        /// </summary>
        public int Columns { get; set; }
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
    }

    public class RadioGroupItemCollection : List<RadioGroupItem>
    {
        internal event Action Changed;

        public new void AddRange(IEnumerable<RadioGroupItem> items)
        {
            base.AddRange(items);
            Changed?.Invoke();
        }
    }

    /// <summary>
    /// A lookup over a data source: the editor lists each row's ValueMember.
    /// </summary>
    public class RepositoryItemSearchLookUpEdit : RepositoryItem
    {
        public object View { get; set; }
        public bool ShowClearButton { get; set; }
        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }

        /// <summary>
        /// View, ShowClearButton and DisplayMember are never read. The editor is a plain drop-down
        /// list of ValueMember values, while DevExpress shows DisplayMember text and a searchable
        /// grid drop-down.
        /// </summary>
        internal override Control CreateEditor(object value)
        {
            ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (object row in (IEnumerable)DataSource)
            {
                combo.Items.Add(string.IsNullOrEmpty(ValueMember) ? row : row.GetType().GetProperty(ValueMember).GetValue(row, null));
            }
            combo.SelectedItem = value;
            return combo;
        }

        internal override object GetEditorValue(Control editor)
        {
            return ((ComboBox)editor).SelectedItem;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, RowFocus, CellFocus }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; }
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowFooter { get; set; }
    }

    /// <summary>
    /// View settings of a lookup's drop-down.
    /// </summary>
    public class GridView
    {
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class SimpleButton : Button
    {
        public object StyleController { get; set; }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties.CaptionChanged += () => Text = Properties.Caption;
        }

        public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
        public object StyleController { get; set; }
    }

    /// <summary>
    /// A set of radio buttons; EditValue is the value of the chosen item.
    /// </summary>
    public class RadioGroup : Panel
    {
        private object _editValue;

        public RadioGroup()
        {
            Properties.Items.Changed += BuildButtons;
        }

        public RepositoryItemRadioGroup Properties { get; } = new RepositoryItemRadioGroup();
        public object StyleController { get; set; }
        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                if (Equals(_editValue, value))
                {
                    return;
                }
                _editValue = value;
                foreach (RadioButton rb in Controls.OfType<RadioButton>())
                {
                    rb.Checked = Equals(((RadioGroupItem)rb.Tag).Value, value);
                }
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void BuildButtons()
        {
            Controls.Clear();
            int y = 2;
            foreach (RadioGroupItem item in Properties.Items)
            {
                RadioButton rb = new RadioButton { Text = item.Description, Tag = item, Location = new Point(4, y), AutoSize = true };
                rb.CheckedChanged += (s, e) =>
                {
                    if (rb.Checked)
                    {
                        EditValue = item.Value;
                    }
                };
                Controls.Add(rb);
                y += 24;
            }
        }
    }

    /// <summary>
    /// A combo box whose EditValue, SelectedIndex and Text stay in step with its Properties.Items.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        private object _editValue;
        private bool _syncing;

        public ComboBoxEdit()
        {
            Properties.Items.Changed += SyncItems;
            // ReadOnly disables the whole control here, whereas a read-only DevExpress editor
            // stays enabled and only refuses changes.
            Properties.ReadOnlyChanged += () => Enabled = !Properties.ReadOnly;
        }

        public RepositoryItemComboBox Properties { get; } = new RepositoryItemComboBox();
        public object StyleController { get; set; }
        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                if (Equals(_editValue, value))
                {
                    return;
                }
                _editValue = value;
                _syncing = true;
                ApplyStyle();
                int index = Properties.Items.IndexOf(value);
                if (SelectedIndex != index)
                {
                    SelectedIndex = index;
                }
                if (DropDownStyle == ComboBoxStyle.DropDown)
                {
                    Text = Convert.ToString(value);
                }
                _syncing = false;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStyle();
        }

        private void ApplyStyle()
        {
            DropDownStyle = Properties.TextEditStyle == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }

        private void SyncItems()
        {
            _syncing = true;
            object value = _editValue;
            Items.Clear();
            Items.AddRange(Properties.Items.ToArray());
            ApplyStyle();
            if (DropDownStyle == ComboBoxStyle.DropDown)
            {
                Text = Convert.ToString(value);
            }
            _syncing = false;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0)
            {
                bool changed = !Equals(_editValue, SelectedItem);
                _editValue = SelectedItem;
                base.OnSelectedIndexChanged(e);
                if (changed && !_syncing)
                {
                    EditValueChanged?.Invoke(this, EventArgs.Empty);
                }
                return;
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_syncing || SelectedIndex >= 0 || Equals(Convert.ToString(_editValue), Text))
            {
                return;
            }
            _editValue = Text;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A modal message box with the message in a label and one button per answer.
    /// </summary>
    public class XtraMessageBox : XtraForm
    {
        private XtraMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            Text = caption;
            ClientSize = new Size(420, 130);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Name = "message", Text = text, Location = new Point(12, 12), Size = new Size(396, 70) });
            // Only OK and OKCancel are handled: any other MessageBoxButtons value gets a single OK
            // button, while XtraMessageBox shows the buttons asked for. The captions are fixed
            // text rather than the library's localized strings.
            DialogResult[] results = buttons == MessageBoxButtons.OKCancel
                ? new[] { DialogResult.OK, DialogResult.Cancel }
                : new[] { DialogResult.OK };
            for (int i = 0; i < results.Length; i++)
            {
                Button b = new Button { Text = results[i] == DialogResult.OK ? "确定" : "取消", DialogResult = results[i], Location = new Point(240 + i * 90, 92) };
                Controls.Add(b);
            }
            AcceptButton = (IButtonControl)Controls[1];
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            using (XtraMessageBox box = new XtraMessageBox(text, caption, buttons))
            {
                return box.ShowDialog();
            }
        }
    }
}
