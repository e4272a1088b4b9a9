// Stand-in for the smaller parts of the DevExpress UI suite (not available here): DevExpress.Utils
// (DefaultBoolean, appearances, ImageCollection), DevExpress.Data, DevExpress.XtraPrinting export
// options and DevExpress.XtraTreeList.TreeList. Only the members the program uses; appearances
// carry the font and colours that the editors and the grid apply to WinForms controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum HorzAlignment { Default, Near, Center, Far }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    /// <summary>Font and colours of a control, a cell or a header; unset values stay empty.</summary>
    public class AppearanceObject
    {
        Font font;
        Color foreColor, backColor;

        internal event EventHandler Changed;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        /// <summary>The font set here, or the default control font when none was set.</summary>
        public Font Font
        {
            get { return font ?? Control.DefaultFont; }
            set { font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = !value.IsEmpty; Changed?.Invoke(this, EventArgs.Empty); }
        }

        internal bool HasFont { get { return font != null; } }

        /// <summary>Puts the values that were set on a WinForms control.</summary>
        internal void ApplyTo(Control control)
        {
            if (font != null) control.Font = font;
            if (!foreColor.IsEmpty) control.ForeColor = foreColor;
            if (!backColor.IsEmpty) control.BackColor = backColor;
        }

        /// <summary>Puts the values that were set on a grid cell style.</summary>
        internal void ApplyTo(DataGridViewCellStyle style)
        {
            if (font != null) style.Font = font;
            if (!foreColor.IsEmpty) style.ForeColor = foreColor;
            if (!backColor.IsEmpty) style.BackColor = backColor;
        }

        internal static DataGridViewContentAlignment ToAlignment(HorzAlignment a)
        {
            return a == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight
                 : a == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                 : DataGridViewContentAlignment.MiddleLeft;
        }
    }

    /// <summary>Serialized image list of the designer; may be null when the resource has none.</summary>
    public class ImageCollectionStreamer
    {
    }

    public class ImageCollectionImages
    {
        readonly List<string> keys = new List<string>();

        public int Count { get { return keys.Count; } }

        public void SetKeyName(int index, string name)
        {
            while (keys.Count <= index) keys.Add(null);
            keys[index] = name;
        }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { }

        public ImageCollection(IContainer container)
        {
            container?.Add(this);
        }

        public ImageCollectionStreamer ImageStream { get; set; }
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraPrinting
{
    public class XlsExportOptions
    {
        public bool ShowGridLines { get; set; } = true;
    }
}

namespace DevExpress.XtraTreeList
{
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class FocusedNodeChangedEventArgs : EventArgs
    {
    }

    /// <summary>The designer's hidden tree list: a plain control that shows nothing.</summary>
    public class TreeList : Control, ISupportInitialize
    {
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;

        protected virtual void OnFocusedNodeChanged(FocusedNodeChangedEventArgs e)
        {
            FocusedNodeChanged?.Invoke(this, e);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
