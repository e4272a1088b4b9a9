// Stand-in for DevExpress.XtraEditors (the UI suite is not available here): the editors, their
// repository items (Properties) and the Controls/Mask namespaces, built on WinForms controls.
// TextEdit is a TextBox with EditValueChanging/EditValueChanged, ComboBoxEdit a ComboBox,
// LookUpEdit a drop-down list filled from Properties.DataSource whose EditValue is the ValueMember
// of the chosen row, DateEdit a DateTimePicker, CheckEdit a CheckBox, LabelControl a Label,
// SimpleButton a Button. Only the members the program uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Combo, Ellipsis, DropDown, Close, Delete, OK, Plus, Minus }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; } = -1;
        public Image Image { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
    }

    /// <summary>One column of a lookup's drop-down.</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }

        public LookUpColumnInfo(string fieldName, string caption)
        {
            FieldName = fieldName;
            Caption = caption;
        }

        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class LookUpColumnInfoCollection : List<LookUpColumnInfo>
    {
    }

    /// <summary>The items of a ComboBoxEdit: the combo box's own item list.</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        readonly IList items;

        internal ComboBoxItemCollection(IList items) { this.items = items; }

        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } }
        public int Add(object item) { return items.Add(item); }
        public void AddRange(object[] range) { foreach (var item in range) items.Add(item); }
        public void Clear() { items.Clear(); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// The settings of an editor ("Properties") or of a grid column editor. Changes are handed to
    /// the editor that owns them, if any.
    /// </summary>
    public class RepositoryItem : ISupportInitialize
    {
        bool readOnly;

        internal Action Changed;

        public RepositoryItem()
        {
            Appearance.Changed += (s, e) => OnChanged();
        }

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        /// <summary>
        /// NullText, AllowNullInput and AutoHeight are only stored in this stub, and no editor here
        /// reads them. A DevExpress editor shows NullText while its value is null.
        /// </summary>
        public string NullText { get; set; } = "";
        public DefaultBoolean AllowNullInput { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; OnChanged(); }
        }

        protected void OnChanged() { Changed?.Invoke(); }

        public void BeginInit() { }
        public void EndInit() { OnChanged(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        TextEditStyles textEditStyle;

        /// <summary>
        /// The prompt is only stored, so the stub's text box never shows it. DevExpress draws the
        /// prompt in an empty editor.
        /// </summary>
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }

        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; OnChanged(); }
        }
    }

    /// <summary>As a grid column editor, its first button image is shown in the column's cells.</summary>
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public BorderStyles ButtonsStyle { get; set; }

        internal Image Glyph
        {
            get
            {
                foreach (var b in Buttons)
                    if (b.Image != null) return b.Image;
                return null;
            }
        }
    }

    /// <summary>As a grid column editor, the column's text wraps.</summary>
    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public int LinesCount { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        internal RepositoryItemComboBox(IList items) { Items = new ComboBoxItemCollection(items); }

        public RepositoryItemComboBox() : this(new ArrayList()) { }

        public ComboBoxItemCollection Items { get; }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        object dataSource;
        string valueMember = "", displayMember = "";

        internal Action DataChanged;

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; DataChanged?.Invoke(); }
        }

        public string ValueMember
        {
            get { return valueMember; }
            set { valueMember = value ?? ""; DataChanged?.Invoke(); }
        }

        public string DisplayMember
        {
            get { return displayMember; }
            set { displayMember = value ?? ""; DataChanged?.Invoke(); }
        }

        /// <summary>
        /// The columns and popup sizes are only stored. The stub's list shows just the
        /// DisplayMember text of each row, while DevExpress opens a popup grid with these columns.
        /// </summary>
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public int PopupWidth { get; set; }
        public Size PopupFormMinSize { get; set; }
        public bool PopupSizeable { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "";

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; OnChanged(); }
        }
    }
}

namespace DevExpress.XtraEditors
{
    public enum FindMode { Default, Always, FindClick }
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    /// <summary>
    /// A plain Form with no skin or look-and-feel applied, unlike the DevExpress form.
    /// </summary>
    public class XtraForm : Form
    {
    }

    /// <summary>
    /// Shows the standard WinForms message box, where DevExpress draws its own skinned dialog. The
    /// text, caption, buttons, icon and result pass through unchanged.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }

    public class SimpleButton : Button
    {
        ToolTip toolTip;
        string toolTipText;

        public string ToolTip
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                if (toolTip == null) toolTip = new System.Windows.Forms.ToolTip();
                toolTip.SetToolTip(this, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode;

        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>None keeps the given size; the other modes size the label to its text.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; }
        }
    }

    /// <summary>
    /// A text box whose every change of text raises EditValueChanging (a cancelled change is
    /// undone) and then EditValueChanged.
    /// </summary>
    public class TextEdit : TextBox
    {
        string lastText = "";
        bool reverting;

        public TextEdit()
        {
            Properties.Changed = () =>
            {
                Properties.Appearance.ApplyTo(this);
                ReadOnly = Properties.ReadOnly;
            };
        }

        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;

        /// <summary>
        /// EditValue here is always the box's text and never null. Setting null stores an empty
        /// string, because Convert.ToString gives "" for null. DevExpress TextEdit keeps null as
        /// its edit value.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!reverting && Text != lastText)
            {
                var args = new ChangingEventArgs(lastText, Text);
                EditValueChanging?.Invoke(this, args);
                if (args.Cancel)
                {
                    reverting = true;
                    Text = lastText;
                    reverting = false;
                    return;
                }
                lastText = Text;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
            base.OnTextChanged(e);
        }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(Items);
            Properties.Changed = () =>
            {
                Properties.Appearance.ApplyTo(this);
                DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                // ReadOnly disables the whole combo box in this stub, so it greys out and takes no
                // focus. A read-only DevExpress editor stays enabled and only refuses edits.
                // LookUpEdit and CheckEdit below do the same.
                Enabled = !Properties.ReadOnly;
            };
        }

        public RepositoryItemComboBox Properties { get; }

        public object EditValue
        {
            get { return SelectedItem ?? (Text == "" ? null : Text); }
            set { Text = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// A drop-down list of the rows of Properties.DataSource (a list or a table), showing the
    /// DisplayMember; EditValue is the chosen row's ValueMember, or null while none is chosen.
    /// </summary>
    public class LookUpEdit : ComboBox
    {
        sealed class Row
        {
            public object Value;
            public string Text;
            public override string ToString() { return Text; }
        }

        object editValue;
        bool loading;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties.Changed = () =>
            {
                Properties.Appearance.ApplyTo(this);
                Enabled = !Properties.ReadOnly;
            };
            Properties.DataChanged = Reload;
        }

        public RepositoryItemLookUpEdit Properties { get; } = new RepositoryItemLookUpEdit();

        public object EditValue
        {
            get { return editValue; }
            set { editValue = value; SelectValue(); }
        }

        void Reload()
        {
            loading = true;
            try
            {
                Items.Clear();
                object source = Properties.DataSource;
                if (source != null)
                {
                    var props = ListBindingHelper.GetListItemProperties(source);
                    var valueProp = Properties.ValueMember == "" ? null : props.Find(Properties.ValueMember, false);
                    var textProp = Properties.DisplayMember == "" ? null : props.Find(Properties.DisplayMember, false);
                    if (ListBindingHelper.GetList(source) is IEnumerable rows)
                        foreach (var row in rows)
                            Items.Add(new Row
                            {
                                Value = valueProp != null ? valueProp.GetValue(row) : row,
                                Text = Convert.ToString(textProp != null ? textProp.GetValue(row) : row)
                            });
                }
            }
            finally { loading = false; }
            SelectValue();
        }

        void SelectValue()
        {
            loading = true;
            try
            {
                int found = -1;
                for (int i = 0; i < Items.Count && found < 0; i++)
                    if (SameValue(((Row)Items[i]).Value, editValue)) found = i;
                SelectedIndex = found;
            }
            finally { loading = false; }
        }

        static bool SameValue(object a, object b)
        {
            if (a == null || b == null || a is DBNull || b is DBNull) return false;
            return Equals(a, b) || Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)
                                 == Convert.ToString(b, System.Globalization.CultureInfo.InvariantCulture);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!loading && SelectedItem is Row row)
                editValue = row.Value;
            base.OnSelectedIndexChanged(e);
        }
    }

    public class DateEdit : DateTimePicker
    {
        public DateTime DateTime
        {
            get { return Value; }
            set { Value = value; }
        }

        public object EditValue
        {
            get { return Value; }
            // Null or DBNull is ignored and the last date stays, and the getter never gives null.
            // A DevExpress DateEdit clears to an empty editor when given null.
            set { if (value != null && !(value is DBNull)) Value = Convert.ToDateTime(value); }
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties.Changed = () =>
            {
                Text = Properties.Caption;
                Properties.Appearance.ApplyTo(this);
                Enabled = !Properties.ReadOnly;
            };
        }

        public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
    }

    public class SplitContainerControl : SplitContainer
    {
    }
}
