// Stand-in for DevExpress.XtraGrid (the UI suite is not available here): GridControl is a
// UserControl holding a find panel, an auto filter row, a WinForms DataGridView that shows the
// MainView and a filter panel. The view (GridView) binds the DataSource (a DataTable or a list)
// with one column per field named "col" + field name, filters the rows (find panel, filter row,
// ActiveFilter "[Field] = 'value'" criteria, which the filter panel can turn off or clear) and
// answers row handles, which are the indexes of the rows the filters leave (AutoFilterRowHandle
// while a filter row box has focus). Cell clicks raise GridControl.Click with the focused cell
// moved there first, RowCellStyle colours the cells, button-editor columns show their glyph, memo
// columns wrap, ExportToXls/ExportToXlsx write the visible columns and rows with NPOI and
// ExportToPdf writes them as text lines. Only the members the program uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraGrid
{
    public class GridLevelNode
    {
        public BaseView LevelTemplate { get; set; }
        public string RelationName { get; set; }
        public List<GridLevelNode> Nodes { get; } = new List<GridLevelNode>();
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int AutoFilterRowHandle = -2147483646;

        internal readonly DataGridView Grid;
        readonly Panel findPanel, filterRow, filterPanel;
        readonly TextBox findText;
        readonly CheckBox filterEnabled;
        readonly Dictionary<GridColumn, TextBox> filterBoxes = new Dictionary<GridColumn, TextBox>();
        object dataSource;
        BaseView mainView;
        bool syncing;
        static readonly Bitmap NoImage = new Bitmap(1, 1);

        public GridControl()
        {
            // The grid is always read-only and never lets users add or delete rows, whatever
            // OptionsBehavior or OptionsColumn say. In DevExpress, a view with Editable left at
            // true lets users edit cells in place.
            Grid = new DataGridView
            {
                Name = "Grid",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Window,
            };
            filterRow = new Panel { Name = "AutoFilterRow", Dock = DockStyle.Top, Height = 24, Visible = false };
            findPanel = new Panel { Name = "FindPanel", Dock = DockStyle.Top, Height = 40, Visible = false };
            findText = new TextBox { Name = "FindText", Location = new Point(60, 10), Width = 320 };
            findPanel.Controls.Add(new Label { Text = "Buscar:", Location = new Point(8, 13), AutoSize = true });
            findPanel.Controls.Add(findText);
            // The filter panel below the grid shows the ActiveFilter criteria: the check box turns
            // them on and off, the button clears them.
            filterPanel = new Panel { Name = "FilterPanel", Dock = DockStyle.Bottom, Height = 26, Visible = false };
            filterEnabled = new CheckBox { Name = "FilterEnabled", Location = new Point(8, 3), AutoSize = true };
            var clearFilter = new Button { Name = "ClearFilter", Text = "Quitar filtro", Dock = DockStyle.Right, Width = 100 };
            filterPanel.Controls.Add(filterEnabled);
            filterPanel.Controls.Add(clearFilter);
            filterEnabled.CheckedChanged += (s, e) => { if (!syncing && View != null) View.ActiveFilterEnabled = filterEnabled.Checked; };
            clearFilter.Click += (s, e) => View?.ActiveFilter.Clear();
            Controls.Add(Grid);
            Controls.Add(filterPanel);
            Controls.Add(filterRow);
            Controls.Add(findPanel);

            findText.TextChanged += (s, e) => View?.SetFindText(findText.Text);
            EventHandler focusFromGrid = (s, e) =>
            {
                if (!syncing && View != null && Grid.CurrentCell != null)
                    View.FocusFromGrid(Grid.CurrentCell.RowIndex, Grid.Columns[Grid.CurrentCell.ColumnIndex].Tag as GridColumn);
            };
            Grid.CurrentCellChanged += focusFromGrid;
            Grid.Enter += focusFromGrid;
            Grid.MouseClick += (s, e) => { if (e.Button == MouseButtons.Left) OnClick(EventArgs.Empty); };
            Grid.KeyDown += (s, e) => ProcessGridKey?.Invoke(this, e);
            Grid.ColumnWidthChanged += (s, e) => { LayoutFilterRow(); FitRowHeights(); };
            Grid.Scroll += (s, e) => LayoutFilterRow();
            Grid.SizeChanged += (s, e) => LayoutFilterRow();
            Grid.CellPainting += Grid_CellPainting;
        }

        public event KeyEventHandler ProcessGridKey;

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; View?.SetData(value); }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null)
                {
                    value.GridControl = this;
                    (value as ColumnView)?.SetData(dataSource);
                }
            }
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        /// <summary>
        /// LevelTree, GridLevelNode and ViewCollection only store what is assigned to them. This
        /// stub never shows detail views or master-detail levels, while DevExpress does show detail
        /// levels for registered relations.
        /// </summary>
        public GridLevelNode LevelTree { get; } = new GridLevelNode();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();

        ColumnView View { get { return mainView as ColumnView; } }

        public void BeginInit() { }
        public void EndInit() { SyncAll(); }

        // ---- display of the main view ----

        /// <summary>Builds the grid columns, the filter boxes and the rows again.</summary>
        internal void SyncAll()
        {
            var v = View;
            syncing = true;
            try
            {
                Grid.Rows.Clear();
                Grid.Columns.Clear();
                foreach (var box in filterBoxes.Values) { filterRow.Controls.Remove(box); box.Dispose(); }
                filterBoxes.Clear();
                SyncOptions();
                if (v == null) return;
                foreach (var c in v.Columns)
                {
                    DataGridViewColumn dc = c.ColumnEdit is RepositoryItemButtonEdit && !(c.ColumnEdit is RepositoryItemComboBox)
                        ? new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Normal }
                        : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                    dc.Tag = c;
                    dc.Name = c.Name;
                    // Header clicks never sort the rows, because every column is made NotSortable.
                    // The DevExpress grid sorts a column when its header is clicked, unless
                    // sorting is turned off.
                    dc.SortMode = DataGridViewColumnSortMode.NotSortable;
                    if (c.ColumnEdit is RepositoryItemMemoEdit) dc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    dc.DefaultCellStyle.Alignment = AppearanceObject.ToAlignment(c.AppearanceCell.TextOptions.HAlignment);
                    dc.HeaderCell.Style.Alignment = AppearanceObject.ToAlignment(c.AppearanceHeader.TextOptions.HAlignment);
                    c.AppearanceCell.ApplyTo(dc.DefaultCellStyle);
                    Grid.Columns.Add(dc);
                    SyncColumn(c, dc);

                    var box = new TextBox { Name = "Filter" + c.FieldName, Text = v.GetAutoFilterText(c) };
                    var column = c;
                    box.TextChanged += (s, e) => View?.SetAutoFilter(column, box.Text);
                    box.Enter += (s, e) => View?.FocusFromGrid(AutoFilterRowHandle, column);
                    filterBoxes[c] = box;
                    filterRow.Controls.Add(box);
                }
            }
            finally { syncing = false; }
            SyncRows();
        }

        void SyncColumn(GridColumn c, DataGridViewColumn dc)
        {
            dc.HeaderText = c.Caption;
            dc.Visible = c.Visible;
            dc.MinimumWidth = Math.Max(2, c.MinWidth);
            if (c.MaxWidth > 0)
            {
                dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                dc.Width = Math.Max(dc.MinimumWidth, Math.Min(c.Width, c.MaxWidth));
            }
            else
            {
                dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                dc.FillWeight = Math.Max(1, c.Width);
            }
        }

        /// <summary>A column's caption, visibility or width changed.</summary>
        internal void SyncColumn(GridColumn c)
        {
            var dc = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c);
            if (dc == null) { SyncAll(); return; }
            SyncColumn(c, dc);
            LayoutFilterRow();
            FitRowHeights();
        }

        internal void SyncOptions()
        {
            var gv = mainView as GridView;
            findPanel.Visible = gv != null && gv.OptionsFind.AlwaysVisible;
            bool showFilterRow = gv != null && gv.OptionsView.ShowAutoFilterRow;
            if (!showFilterRow)
                foreach (var box in filterBoxes.Values) box.Text = "";
            filterRow.Visible = showFilterRow;
            if (gv == null) return;
            Grid.ColumnHeadersVisible = gv.OptionsView.ShowColumnHeaders;
            Grid.RowHeadersVisible = gv.OptionsView.ShowIndicator;
            gv.Appearance.HeaderPanel.ApplyTo(Grid.ColumnHeadersDefaultCellStyle);
            gv.Appearance.Row.ApplyTo(Grid.DefaultCellStyle);
            LayoutFilterRow();
        }

        /// <summary>Fills the grid with the rows the filters leave, styled by RowCellStyle.</summary>
        internal void SyncRows()
        {
            var v = View;
            if (v == null) return;
            syncing = true;
            Grid.SuspendLayout();
            try
            {
                Grid.Rows.Clear();
                var cols = Grid.Columns.Cast<DataGridViewColumn>().Select(dc => (GridColumn)dc.Tag).ToList();
                for (int h = 0; h < v.RowCount; h++)
                {
                    var values = new object[cols.Count];
                    for (int j = 0; j < cols.Count; j++)
                        values[j] = cols[j].ColumnEdit is RepositoryItemButtonEdit be && !(be is RepositoryItemComboBox)
                            ? (be.Glyph ?? NoImage)
                            : (object)v.GetRowCellDisplayText(h, cols[j]);
                    int i = Grid.Rows.Add(values);
                    for (int j = 0; j < cols.Count; j++)
                        v.CellAppearance(h, cols[j])?.ApplyTo(Grid.Rows[i].Cells[j].Style);
                }
                SyncFocus();
                filterPanel.Visible = v.ActiveFilter.Count > 0;
                filterEnabled.Checked = v.ActiveFilterEnabled;
                filterEnabled.Text = string.Join(" And ", v.ActiveFilter.Select(f => f.Filter.FilterString));
            }
            finally
            {
                Grid.ResumeLayout();
                syncing = false;
            }
            LayoutFilterRow();
            FitRowHeights();
        }

        /// <summary>With RowAutoHeight, makes each row tall enough for its wrapped memo cells.</summary>
        void FitRowHeights()
        {
            if (!(mainView is GridView gv) || !gv.OptionsView.RowAutoHeight) return;
            var memos = Grid.Columns.Cast<DataGridViewColumn>()
                .Where(dc => dc.Visible && ((GridColumn)dc.Tag).ColumnEdit is RepositoryItemMemoEdit).ToList();
            if (memos.Count == 0) return;
            var font = Grid.DefaultCellStyle.Font ?? Font;
            int lineHeight = TextRenderer.MeasureText("Ag", font).Height;
            foreach (DataGridViewRow row in Grid.Rows)
            {
                int height = Grid.RowTemplate.Height;
                foreach (var dc in memos)
                {
                    int lines = ((RepositoryItemMemoEdit)((GridColumn)dc.Tag).ColumnEdit).LinesCount;
                    int h = TextRenderer.MeasureText(Convert.ToString(row.Cells[dc.Index].Value), font,
                        new Size(Math.Max(1, dc.Width - 4), int.MaxValue), TextFormatFlags.WordBreak).Height;
                    if (lines > 0) h = Math.Min(h, lines * lineHeight);
                    height = Math.Max(height, h + 6);
                }
                if (row.Height != height) row.Height = height;
            }
        }

        /// <summary>Puts the grid's current cell on the view's focused row and column.</summary>
        internal void SyncFocus()
        {
            var v = View;
            if (v == null) return;
            bool was = syncing;
            syncing = true;
            try
            {
                int h = v.FocusedRowHandle;
                if (h < 0 || h >= Grid.Rows.Count) return;
                var visible = Grid.Columns.Cast<DataGridViewColumn>().Where(dc => dc.Visible).ToList();
                var col = visible.FirstOrDefault(dc => dc.Tag == v.FocusedColumn) ?? visible.FirstOrDefault();
                if (col != null) Grid.CurrentCell = Grid.Rows[h].Cells[col.Index];
            }
            finally { syncing = was; }
        }

        void LayoutFilterRow()
        {
            int x = (Grid.RowHeadersVisible ? Grid.RowHeadersWidth : 0) - Grid.HorizontalScrollingOffset + 1;
            foreach (var dc in Grid.Columns.Cast<DataGridViewColumn>().OrderBy(dc => dc.DisplayIndex))
            {
                var c = (GridColumn)dc.Tag;
                if (!filterBoxes.TryGetValue(c, out var box)) continue;
                box.Visible = dc.Visible;
                box.Enabled = c.OptionsFilter.AllowFilter;
                if (!dc.Visible) continue;
                box.SetBounds(x, 1, dc.Width, filterRow.Height - 2);
                x += dc.Width;
            }
        }

        void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(mainView is GridView gv)) return;
            var c = (GridColumn)Grid.Columns[e.ColumnIndex].Tag;
            var args = new RowCellCustomDrawEventArgs(e.Graphics, e.CellBounds, e.RowIndex, c,
                gv.GetRowCellValue(e.RowIndex, c), Convert.ToString(e.FormattedValue));
            gv.RaiseCustomDrawCell(args);
            if (args.Handled) { e.Handled = true; return; }
            if (c.ColumnEdit is RepositoryItemMemoEdit)
            {
                // Memo cells wrap their text.
                e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
                TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, Rectangle.Inflate(e.CellBounds, -2, -2),
                    selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor,
                    TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.Left | TextFormatFlags.Top);
                e.Handled = true;
            }
        }

        /// <summary>Hit test of a point in this control's client coordinates.</summary>
        internal GridHitInfo HitTest(Point pt)
        {
            var info = new GridHitInfo { HitPoint = pt, RowHandle = InvalidRowHandle };
            var ht = Grid.HitTest(pt.X - Grid.Left, pt.Y - Grid.Top);
            if (ht.Type == DataGridViewHitTestType.Cell && ht.RowIndex >= 0 && ht.ColumnIndex >= 0)
            {
                info.InRowCell = true;
                info.RowHandle = ht.RowIndex;
                info.Column = Grid.Columns[ht.ColumnIndex].Tag as GridColumn;
            }
            return info;
        }

        // ---- export ----

        public void ExportToXls(string filePath)
        {
            Export(filePath, new HSSFWorkbook(), null);
        }

        /// <summary>
        /// Of the XlsExportOptions, only ShowGridLines is read. DevExpress also honours its other
        /// settings, such as the sheet name and the text export mode.
        /// </summary>
        public void ExportToXls(string filePath, DevExpress.XtraPrinting.XlsExportOptions options)
        {
            Export(filePath, new HSSFWorkbook(), options);
        }

        public void ExportToXlsx(string filePath)
        {
            Export(filePath, new XSSFWorkbook(), null);
        }

        /// <summary>Writes the visible columns (captions as header) and the visible rows.</summary>
        void Export(string filePath, IWorkbook book, DevExpress.XtraPrinting.XlsExportOptions options)
        {
            var v = View;
            var cols = v == null ? new List<GridColumn>() : v.Columns.Where(c => c.Visible).ToList();
            var sheet = book.CreateSheet("Sheet");
            sheet.DisplayGridlines = options == null || options.ShowGridLines;
            var bold = book.CreateCellStyle();
            var font = book.CreateFont();
            font.IsBold = true;
            bold.SetFont(font);
            var widths = new int[cols.Count];
            var header = sheet.CreateRow(0);
            for (int j = 0; j < cols.Count; j++)
            {
                var cell = header.CreateCell(j);
                cell.SetCellValue(cols[j].Caption);
                cell.CellStyle = bold;
                widths[j] = cols[j].Caption.Length;
            }
            for (int h = 0; v != null && h < v.RowCount; h++)
            {
                var row = sheet.CreateRow(h + 1);
                for (int j = 0; j < cols.Count; j++)
                {
                    object value = v.GetRowCellValue(h, cols[j]);
                    if (value == null || value is DBNull) continue;
                    var cell = row.CreateCell(j);
                    var code = Convert.GetTypeCode(value);
                    string text = v.GetRowCellDisplayText(h, cols[j]);
                    if (code == TypeCode.Boolean) cell.SetCellValue((bool)value);
                    else if (code >= TypeCode.SByte && code <= TypeCode.Decimal) cell.SetCellValue(Convert.ToDouble(value));
                    else cell.SetCellValue(text);
                    widths[j] = Math.Max(widths[j], text.Length);
                }
            }
            for (int j = 0; j < cols.Count; j++)
                sheet.SetColumnWidth(j, Math.Min(255, Math.Max(8, widths[j] + 2)) * 256);
            using (var file = File.Create(filePath))
                book.Write(file);
        }

        /// <summary>Writes the visible columns and rows as lines of text in a plain PDF.</summary>
        public void ExportToPdf(string filePath)
        {
            // The PDF is plain Helvetica text: one caption line, then one line per visible row,
            // with columns joined by " | ". Each line is cut at 180 characters and each page holds
            // 50 lines. DevExpress exports the grid's printed layout, with cells, borders and
            // appearances.
            var v = View;
            var cols = v == null ? new List<GridColumn>() : v.Columns.Where(c => c.Visible).ToList();
            var lines = new List<string> { string.Join(" | ", cols.Select(c => c.Caption)) };
            for (int h = 0; v != null && h < v.RowCount; h++)
                lines.Add(string.Join(" | ", cols.Select(c => v.GetRowCellDisplayText(h, c))));

            const int perPage = 50;
            int pages = Math.Max(1, (lines.Count + perPage - 1) / perPage);
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(p => (4 + 2 * p) + " 0 R")) + "] /Count " + pages + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            for (int p = 0; p < pages; p++)
            {
                var content = new StringBuilder("BT /F1 8 Tf 30 560 Td 10 TL\n");
                foreach (var line in lines.Skip(p * perPage).Take(perPage))
                {
                    string l = line.Length > 180 ? line.Substring(0, 180) : line;
                    content.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var latin1 = Encoding.GetEncoding(28591);
            using (var file = File.Create(filePath))
            {
                var offsets = new List<long>();
                void Write(string s) { var b = latin1.GetBytes(s); file.Write(b, 0, b.Length); }
                Write("%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(file.Position);
                    Write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                long xref = file.Position;
                Write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var o in offsets) Write(o.ToString("D10") + " 00000 n \n");
                Write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        /// <summary>
        /// AllowEdit and ReadOnly are stored but never read here. DevExpress uses them to block or
        /// allow in-place editing of the column.
        /// </summary>
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
    }

    public class GridColumn
    {
        string caption, name = "";
        bool visible;
        int width = 75, minWidth = 20, maxWidth;
        RepositoryItem columnEdit;

        internal ColumnView View;

        public string FieldName { get; set; } = "";

        public string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }

        /// <summary>The caption set, or the field name.</summary>
        public string Caption
        {
            get { return string.IsNullOrEmpty(caption) ? FieldName : caption; }
            set { caption = value; Changed(false); }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                Changed(false);
                View?.VisibilityChanged();
            }
        }

        public int Width { get { return width; } set { width = value; Changed(false); } }
        public int MinWidth { get { return minWidth; } set { minWidth = value; Changed(false); } }
        public int MaxWidth { get { return maxWidth; } set { maxWidth = value; Changed(false); } }

        public RepositoryItem ColumnEdit
        {
            get { return columnEdit; }
            set { columnEdit = value; Changed(true); }
        }

        /// <summary>
        /// UnboundType is stored only. Cell values come solely from properties of the bound items,
        /// so an unbound column shows nothing. DevExpress instead fills unbound columns through its
        /// unbound-data event or expression.
        /// </summary>
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();

        void Changed(bool rebuild)
        {
            var grid = View?.Shown;
            if (grid == null) return;
            if (rebuild) grid.SyncAll();
            else grid.SyncColumn(this);
        }
    }

    /// <summary>The view's columns; the string indexer finds a column by field name, or null.</summary>
    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        readonly List<GridColumn> list = new List<GridColumn>();
        readonly ColumnView view;

        internal GridColumnCollection(ColumnView view) { this.view = view; }

        public int Count { get { return list.Count; } }
        public GridColumn this[int index] { get { return list[index]; } }

        public GridColumn this[string fieldName]
        {
            get { return list.FirstOrDefault(c => c.FieldName == fieldName); }
        }

        public void Add(GridColumn column)
        {
            Attach(column);
            view.Shown?.SyncAll();
        }

        /// <summary>Adds a hidden column for the field, named "col" + field name.</summary>
        public GridColumn AddField(string fieldName)
        {
            var column = new GridColumn { FieldName = fieldName };
            Add(column);
            return column;
        }

        public void Clear()
        {
            foreach (var c in list) c.View = null;
            list.Clear();
            view.Shown?.SyncAll();
        }

        internal void Attach(GridColumn column)
        {
            if (column.Name == "") column.Name = "col" + column.FieldName;
            column.View = view;
            list.Add(column);
        }

        public IEnumerator<GridColumn> GetEnumerator() { return list.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A filter criterion; only the form "[Field] = 'value'" is understood.</summary>
    public class ColumnFilterInfo
    {
        static readonly Regex Equality = new Regex(@"^\s*\[(?<f>[^\]]+)\]\s*=\s*'(?<v>(?:[^']|'')*)'\s*$");

        /// <summary>
        /// Only a single "[Field] = 'value'" equality is accepted, and any other criteria string
        /// throws NotSupportedException. DevExpress's ColumnFilterInfo accepts general filter
        /// criteria strings.
        /// </summary>
        public ColumnFilterInfo(string filterString)
        {
            var m = Equality.Match(filterString ?? "");
            if (!m.Success) throw new NotSupportedException("Criterio de filtro no soportado: " + filterString);
            FilterString = filterString;
            Field = m.Groups["f"].Value;
            Value = m.Groups["v"].Value.Replace("''", "'");
        }

        public string FilterString { get; }
        internal string Field { get; }
        internal string Value { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(Graphics graphics, Rectangle bounds, int rowHandle, GridColumn column, object cellValue, string displayText)
        {
            Graphics = graphics;
            Bounds = bounds;
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
    }

    public class CustomColumnDataEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public int ListSourceRowIndex { get; set; }
        public object Value { get; set; }
        public bool IsGetData { get; set; }
    }

    public class ViewColumnFilterInfo
    {
        public ViewColumnFilterInfo(GridColumn column, ColumnFilterInfo filter)
        {
            Column = column;
            Filter = filter;
        }

        public GridColumn Column { get; }
        public ColumnFilterInfo Filter { get; }
    }

    /// <summary>The view's equality criteria; every one must hold for a row to show.</summary>
    public class ViewFilter : IEnumerable<ViewColumnFilterInfo>
    {
        readonly List<ViewColumnFilterInfo> list = new List<ViewColumnFilterInfo>();
        readonly ColumnView view;

        internal ViewFilter(ColumnView view) { this.view = view; }

        public int Count { get { return list.Count; } }

        public void Add(ViewColumnFilterInfo filter)
        {
            list.Add(filter);
            view.RefreshRows();
        }

        public void Clear()
        {
            list.Clear();
            view.RefreshRows();
        }

        public IEnumerator<ViewColumnFilterInfo> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }

        /// <summary>The grid control when it shows this view.</summary>
        internal GridControl Shown
        {
            get { return GridControl != null && GridControl.MainView == this ? GridControl : null; }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ColumnViewOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        /// <summary>
        /// Editable, ReadOnly and the add and delete row flags have no effect in this stub, because
        /// the grid is never editable.
        /// </summary>
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    /// <summary>The bound rows, the filters over them and the focused cell.</summary>
    public class ColumnView : BaseView
    {
        PropertyDescriptorCollection props = PropertyDescriptorCollection.Empty;
        List<object> source = new List<object>();
        List<object> rows = new List<object>();
        string findText = "";
        readonly Dictionary<GridColumn, string> autoFilter = new Dictionary<GridColumn, string>();
        bool activeFilterEnabled = true;
        int focusedRow = GridControl.InvalidRowHandle;
        GridColumn focusedColumn;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            ActiveFilter = new ViewFilter(this);
        }

        public GridColumnCollection Columns { get; }
        public ViewFilter ActiveFilter { get; }
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();

        public bool ActiveFilterEnabled
        {
            get { return activeFilterEnabled; }
            set { activeFilterEnabled = value; RefreshRows(); }
        }

        public int RowCount { get { return rows.Count; } }

        public int FocusedRowHandle
        {
            get { return focusedRow; }
            set
            {
                if (value < 0 || value >= rows.Count) return;
                focusedRow = value;
                Shown?.SyncFocus();
            }
        }

        /// <summary>The focused column, or the first visible one.</summary>
        public GridColumn FocusedColumn
        {
            get { return focusedColumn ?? Columns.FirstOrDefault(c => c.Visible); }
            set { focusedColumn = value; Shown?.SyncFocus(); }
        }

        /// <summary>
        /// The cell's value (hidden columns included); null for a null column. In the filter row, the
        /// column's filter text or null.
        /// </summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (rowHandle == GridControl.AutoFilterRowHandle)
                return column != null && autoFilter.TryGetValue(column, out var text) && text != "" ? text : null;
            if (column == null || rowHandle < 0 || rowHandle >= rows.Count) return null;
            var p = props.Find(column.FieldName, false);
            return p == null ? null : p.GetValue(rows[rowHandle]);
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object value = GetRowCellValue(rowHandle, column);
            if (value == null || value is DBNull) return "";
            if (value is DateTime d) return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "d" : "g", CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        internal virtual AppearanceObject CellAppearance(int rowHandle, GridColumn column) { return null; }

        internal void SetData(object dataSource)
        {
            props = dataSource == null ? PropertyDescriptorCollection.Empty : ListBindingHelper.GetListItemProperties(dataSource);
            var list = dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IEnumerable;
            source = list == null ? new List<object>() : list.Cast<object>().ToList();
            focusedRow = GridControl.InvalidRowHandle;
            if (Columns.Count == 0)
                foreach (PropertyDescriptor p in props)
                    Columns.Attach(new GridColumn { FieldName = p.Name, Visible = true });
            Filter();
            Shown?.SyncAll();
        }

        internal void SetFindText(string text)
        {
            findText = text ?? "";
            RefreshRows();
        }

        internal string GetAutoFilterText(GridColumn column)
        {
            return autoFilter.TryGetValue(column, out var text) ? text : "";
        }

        internal void SetAutoFilter(GridColumn column, string text)
        {
            if (GetAutoFilterText(column) == (text ?? "")) return;
            autoFilter[column] = text ?? "";
            RefreshRows();
        }

        internal void VisibilityChanged()
        {
            if (findText != "") RefreshRows();
        }

        internal void FocusFromGrid(int rowHandle, GridColumn column)
        {
            if (rowHandle == GridControl.AutoFilterRowHandle || rowHandle >= 0 && rowHandle < rows.Count) focusedRow = rowHandle;
            if (column != null) focusedColumn = column;
        }

        internal void RefreshRows()
        {
            Filter();
            Shown?.SyncRows();
        }

        /// <summary>Keeps the rows that pass ActiveFilter, the filter row and the find text.</summary>
        void Filter()
        {
            object focused = focusedRow >= 0 && focusedRow < rows.Count ? rows[focusedRow] : null;
            rows = source.Where(Passes).ToList();
            if (focusedRow == GridControl.AutoFilterRowHandle) return;
            int index = focused == null ? -1 : rows.IndexOf(focused);
            focusedRow = rows.Count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, index);
        }

        bool Passes(object row)
        {
            if (activeFilterEnabled)
                foreach (var f in ActiveFilter)
                {
                    var p = props.Find(f.Filter.Field, false);
                    object value = p?.GetValue(row);
                    if (Convert.ToString(value, CultureInfo.InvariantCulture) != f.Filter.Value) return false;
                }
            foreach (var kv in autoFilter)
                if (kv.Value != "" && !Contains(row, kv.Key, kv.Value)) return false;
            if (findText != "")
                return Columns.Any(c => c.Visible && Contains(row, c, findText));
            return true;
        }

        bool Contains(object row, GridColumn column, string text)
        {
            var p = props.Find(column.FieldName, false);
            object value = p?.GetValue(row);
            string shown = value == null || value is DBNull ? ""
                : value is DateTime d ? d.ToString(d.TimeOfDay == TimeSpan.Zero ? "d" : "g", CultureInfo.CurrentCulture)
                : Convert.ToString(value, CultureInfo.CurrentCulture);
            return shown.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public Point HitPoint { get; set; }
        public bool InRowCell { get; set; }
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public class RowStyleEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public class GridOptionsView
    {
        readonly GridView view;
        bool showAutoFilterRow, rowAutoHeight, showColumnHeaders = true, showIndicator = true;

        internal GridOptionsView(GridView view) { this.view = view; }

        public bool ShowAutoFilterRow { get { return showAutoFilterRow; } set { showAutoFilterRow = value; view.OptionsChanged(); } }
        public bool RowAutoHeight { get { return rowAutoHeight; } set { rowAutoHeight = value; view.OptionsChanged(); } }
        public bool ShowColumnHeaders { get { return showColumnHeaders; } set { showColumnHeaders = value; view.OptionsChanged(); } }
        public bool ShowIndicator { get { return showIndicator; } set { showIndicator = value; view.OptionsChanged(); } }
        /// <summary>
        /// ShowGroupPanel, ShowVertLines, ShowPreview and the even and odd row appearance switches
        /// are stored only. DevExpress shows the group panel by default and draws vertical lines
        /// unless told otherwise. OptionsDetail and OptionsSelection below are likewise never read.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowPreview { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
    }

    public class ColumnViewOptionsFind
    {
        readonly GridView view;
        bool alwaysVisible;

        internal ColumnViewOptionsFind(GridView view) { this.view = view; }

        public bool AlwaysVisible { get { return alwaysVisible; } set { alwaysVisible = value; view.OptionsChanged(); } }
        /// <summary>
        /// FindMode is ignored: the search runs again on every change of the find text.
        /// </summary>
        public FindMode FindMode { get; set; }
    }

    public class GridOptionsDetail
    {
        public bool AllowZoomDetail { get; set; } = true;
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool UseIndicatorForSelection { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
    }

    public class GridView : ColumnView
    {
        public GridView()
        {
            OptionsView = new GridOptionsView(this);
            OptionsFind = new ColumnViewOptionsFind(this);
        }

        public GridOptionsView OptionsView { get; }
        public ColumnViewOptionsFind OptionsFind { get; }
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowCellStyleEventHandler RowCellStyle;
        /// <summary>
        /// CustomRowCellEdit is raised only through OnCustomRowCellEdit, which nothing here calls.
        /// Cells therefore never get per-cell editors, unlike DevExpress, which raises this event
        /// to pick each cell's editor.
        /// </summary>
        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        /// <summary>Hit test of a point in the grid control's client coordinates.</summary>
        public GridHitInfo CalcHitInfo(Point pt)
        {
            return GridControl == null ? new GridHitInfo { RowHandle = GridControl.InvalidRowHandle } : GridControl.HitTest(pt);
        }

        internal void OptionsChanged() { Shown?.SyncOptions(); }

        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { CustomDrawCell?.Invoke(this, e); }

        internal override AppearanceObject CellAppearance(int rowHandle, GridColumn column)
        {
            if (RowCellStyle == null) return null;
            var e = new RowCellStyleEventArgs(rowHandle, column, new AppearanceObject());
            RowCellStyle(this, e);
            return e.Appearance;
        }

        protected virtual void OnCustomRowCellEdit(CustomRowCellEditEventArgs e) { CustomRowCellEdit?.Invoke(this, e); }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class GridBand
    {
        public string Caption { get; set; }
        public string Name { get; set; }
    }

    public class AdvBandedGridView : GridView
    {
        /// <summary>
        /// Bands are stored but never drawn, so an AdvBandedGridView shows its columns like a plain
        /// GridView, with no band headers.
        /// </summary>
        public List<GridBand> Bands { get; } = new List<GridBand>();
    }
}
