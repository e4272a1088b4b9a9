/*
 * Builds a voucher search screen for sales and purchases entirely in code, with a header holding
 * Buscar, Limpiar and Exportar buttons, a tab strip, a four-row filter panel and a results grid.
 * The constructor first creates every control, then fills the filter combos, then defines the grid
 * columns and binds an in-memory DataTable of sample rows, then sets the date range to the current
 * month. Limpiar puts each filter back to its startup state, which relies on the first item of
 * every combo being the catch-all entry. Exportar writes what the grid shows to an xlsx or pdf
 * file, and Buscar shows an information message box.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;

namespace Busqueda_Avanzada
{
    /// <summary>
    /// XtraForm is the DevExpress skinned form, so the header, filters and grid use the
    /// application's DevExpress look and feel.
    /// </summary>
    public class frmComprobantes : XtraForm
    {
        private LabelControl lblTipo;
        private LabelControl lblPuntoVenta;
        private LabelControl lblNumDesde;
        private LabelControl lblNumHasta;
        private LabelControl lblFechaDesde;
        private LabelControl lblFechaHasta;
        private LabelControl lblCliente;
        private LabelControl lblCuit;
        private LabelControl lblEstado;
        private LabelControl lblMoneda;
        private LabelControl lblTotalDesde;
        private LabelControl lblTotalHasta;
        private LabelControl lblVendedor;
        private LabelControl lblDeposito;
        private LabelControl lblCondPago;
        private ComboBoxEdit cmbTipo;
        private ComboBoxEdit cmbPuntoVenta;
        private ComboBoxEdit cmbEstado;
        private ComboBoxEdit cmbMoneda;
        private ComboBoxEdit cmbVendedor;
        private ComboBoxEdit cmbDeposito;
        private ComboBoxEdit cmbCondPago;
        private TextEdit txtNumDesde;
        private TextEdit txtNumHasta;
        private TextEdit txtCliente;
        private TextEdit txtCuit;
        private TextEdit txtTotalDesde;
        private TextEdit txtTotalHasta;
        private DateEdit dtpFechaDesde;
        private DateEdit dtpFechaHasta;
        private CheckEdit chkIncluirAnulados;
        private LabelControl lblIncluirAnulados;
        private TabControl tabTipo;
        private TabPage tabTodos;
        private TabPage tabVentas;
        private TabPage tabCompras;
        private SimpleButton btnBuscar;
        private SimpleButton btnLimpiar;
        private SplitContainerControl splitExportar;
        private SimpleButton btnExportar;
        private GridControl gridControl1;
        private GridView gridView1;
        private Panel pnlFiltros;
        private LabelControl lblResultados;
        private LabelControl lblCantidad;
        /// <summary>
        /// Only Dispose reads this container, and it skips it while it is null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The call order matters: InitializeComponent2 creates the combos, grid and date editors
        /// that the next three calls use, and calling any of them first would throw a
        /// NullReferenceException.
        /// </summary>
        public frmComprobantes()
        {
            InitializeComponent2();
            CargarCombos();
            ConfigurarGrid();
            EstablecerFechasDefault();
        }

        #region Header

        /// <summary>
        /// Lays out the form in code instead of through the designer method further down, and wires
        /// the three header button handlers.
        /// </summary>
        private void InitializeComponent2()
        {
            // ── Form ──
            Text = "Búsqueda de Comprobantes";
            Size = new Size(1280, 780);
            StartPosition = FormStartPosition.CenterScreen;
            // Controls added later without their own Font inherit this one, as the tab strip,
            // filter editors and grid do where no font is set.
            Font = new Font("Segoe UI", 9f);

            // ── Panel Header ──
            var pnlHeader = new Panel
            {
                Dock = DockStyle.Top,
                Height = 70,
                BackColor = Color.White,
                Padding = new Padding(20, 10, 20, 0)
            };

            var lblTitulo = new LabelControl
            {
                Text = "Búsqueda de Comprobantes",
                Font = new Font("Segoe UI", 16f, FontStyle.Bold),
                Location = new Point(20, 10),
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };

            var lblSubtitulo = new LabelControl
            {
                Text = "Busque y consulte comprobantes de compras y ventas en el sistema",
                Font = new Font("Segoe UI", 9f),
                ForeColor = Color.Gray,
                Location = new Point(22, 38),
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };

            // Botones del header
            btnBuscar = new SimpleButton
            {
                Text = "🔍  Buscar",
                Size = new Size(110, 34),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(pnlHeader.Width - 140, 18),
                BackColor = Color.FromArgb(37, 99, 235),
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 9.5f, FontStyle.Bold)
            };
            btnBuscar.Click += BtnBuscar_Click;

            btnLimpiar = new SimpleButton
            {
                Text = "↺  Limpiar",
                Size = new Size(110, 34),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(pnlHeader.Width - 260, 18),
                BackColor = Color.White,
                ForeColor = Color.FromArgb(50, 50, 50)
            };
            btnLimpiar.Click += BtnLimpiar_Click;

            btnExportar = new SimpleButton
            {
                Text = "⬇  Exportar",
                Size = new Size(120, 34),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(pnlHeader.Width - 390, 18),
                BackColor = Color.White,
                ForeColor = Color.FromArgb(50, 50, 50)
            };
            btnExportar.Click += BtnExportar_Click;

            pnlHeader.Controls.AddRange(new Control[] { lblTitulo, lblSubtitulo, btnLimpiar, btnExportar, btnBuscar });
            // Recomputes the positions from the header's current width so the buttons stay
            // right-aligned. Buscar spans Width-140 to Width-30, Limpiar Width-260 to Width-150
            // and Exportar Width-390 to Width-270, which leaves a 10 px gap between each pair.
            pnlHeader.Resize += (s, e) =>
            {
                btnBuscar.Location = new Point(pnlHeader.Width - 140, 18);
                btnLimpiar.Location = new Point(pnlHeader.Width - 260, 18);
                btnExportar.Location = new Point(pnlHeader.Width - 390, 18);
            };

            // ── Tabs ──
            tabTipo = new TabControl();
            tabTipo.Dock = DockStyle.Top;
            tabTipo.Height = 36;
            tabTipo.Font = new Font("Segoe UI", 9.5f);
            tabTodos = new TabPage("  Todos  ");
            tabVentas = new TabPage("  🛒 Ventas  ");
            tabCompras = new TabPage("  🛍 Compras  ");
            tabTipo.TabPages.AddRange(new TabPage[] { tabTodos, tabVentas, tabCompras });

            // ── Panel Filtros ──
            pnlFiltros = new Panel();
            pnlFiltros.Dock = DockStyle.Top;
            // This height is provisional; ConstruirFiltros overwrites it after placing the fourth
            // row.
            pnlFiltros.Height = 210;
            pnlFiltros.BackColor = Color.White;
            pnlFiltros.Padding = new Padding(15, 10, 15, 10);

            // Must run after pnlFiltros exists, because every filter control is added to that
            // panel.
            ConstruirFiltros();

            // ── Resultados ──
            var pnlResultados = new Panel
            {
                Dock = DockStyle.Top,
                Height = 36,
                BackColor = Color.White,
                Padding = new Padding(15, 5, 15, 0)
            };

            lblResultados = new LabelControl
            {
                Text = "Resultados encontrados: ",
                Font = new Font("Segoe UI", 9f),
                Location = new Point(15, 10)
            };

            // Placed at x 170, just past the "Resultados encontrados:" label at x 15, so the count
            // reads as a continuation of that text.
            lblCantidad = new LabelControl
            {
                Text = "0 comprobantes",
                Font = new Font("Segoe UI", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(37, 99, 235),
                Location = new Point(170, 10)
            };

            pnlResultados.Controls.AddRange(new Control[] { lblResultados, lblCantidad });

            // ── Grid ──
            gridControl1 = new GridControl { Dock = DockStyle.Fill };
            gridView1 = new GridView();
            // The view must be both the MainView and a member of ViewCollection for the grid to
            // display and manage it.
            gridControl1.MainView = gridView1;
            gridControl1.ViewCollection.Add(gridView1);

            // ── Línea divisora ──
            var lineaSuperior = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = Color.FromArgb(220, 220, 220) };
            var lineaFiltros = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = Color.FromArgb(220, 220, 220) };

            // ── Orden de docking (abajo → arriba) ──
            Controls.Add(gridControl1);
            Controls.Add(pnlResultados);
            Controls.Add(lineaFiltros);
            Controls.Add(pnlFiltros);
            Controls.Add(lineaSuperior);
            Controls.Add(tabTipo);
            Controls.Add(pnlHeader);
        }

        #endregion

        #region Filtros

        /// <summary>
        /// Places labels and editors on a fixed grid of four rows and four columns. Each label sits
        /// at the row's Y and its editor 18 px lower, and the column X values of 15, 240, 465 and
        /// 700 leave at least 25 px between 200 px wide editors.
        /// </summary>
        private void ConstruirFiltros()
        {
            // Filtros fila 1
            int x1 = 15, x2 = 240, x3 = 465, x4 = 700;
            int rowY1 = 10;
            int labelH = 18;
            int inputH = 28;
            int inputW = 200;

            // Fila 1
            AgregarLabel(pnlFiltros, "Tipo de comprobante", x1, rowY1);
            cmbTipo = AgregarCombo(pnlFiltros, x1, rowY1 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Punto de venta", x2, rowY1);
            cmbPuntoVenta = AgregarCombo(pnlFiltros, x2, rowY1 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Número desde", x3, rowY1);
            txtNumDesde = AgregarTexto(pnlFiltros, x3, rowY1 + labelH, inputW, "Ej: 00000001");

            AgregarLabel(pnlFiltros, "Número hasta", x4, rowY1);
            txtNumHasta = AgregarTexto(pnlFiltros, x4, rowY1 + labelH, inputW, "Ej: 00001000");

            // Fila 2
            int rowY2 = 70;
            AgregarLabel(pnlFiltros, "Fecha desde", x1, rowY2);
            // DateEdit is created inline instead of through a helper because none of the helpers
            // builds a date editor; it uses the same width and height as the other inputs.
            dtpFechaDesde = new DateEdit { Location = new Point(x1, rowY2 + labelH), Size = new Size(inputW, inputH) };
            pnlFiltros.Controls.Add(dtpFechaDesde);

            AgregarLabel(pnlFiltros, "Fecha hasta", x2, rowY2);
            dtpFechaHasta = new DateEdit { Location = new Point(x2, rowY2 + labelH), Size = new Size(inputW, inputH) };
            pnlFiltros.Controls.Add(dtpFechaHasta);

            AgregarLabel(pnlFiltros, "Cliente / Proveedor", x3, rowY2);
            txtCliente = AgregarTexto(pnlFiltros, x3, rowY2 + labelH, inputW, "Buscar cliente o proveedor...");

            AgregarLabel(pnlFiltros, "CUIT", x4, rowY2);
            txtCuit = AgregarTexto(pnlFiltros, x4, rowY2 + labelH, inputW, "Ej: 20123456789");

            // Fila 3
            int rowY3 = 130;
            AgregarLabel(pnlFiltros, "Estado", x1, rowY3);
            cmbEstado = AgregarCombo(pnlFiltros, x1, rowY3 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Moneda", x2, rowY3);
            cmbMoneda = AgregarCombo(pnlFiltros, x2, rowY3 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Total desde", x3, rowY3);
            txtTotalDesde = AgregarTexto(pnlFiltros, x3, rowY3 + labelH, inputW, "Ej: 0,00");

            AgregarLabel(pnlFiltros, "Total hasta", x4, rowY3);
            txtTotalHasta = AgregarTexto(pnlFiltros, x4, rowY3 + labelH, inputW, "Ej: 999999,99");

            // Fila 4
            int rowY4 = 190;
            AgregarLabel(pnlFiltros, "Vendedor / Comprador", x1, rowY4);
            cmbVendedor = AgregarCombo(pnlFiltros, x1, rowY4 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Depósito / Sucursal", x2, rowY4);
            cmbDeposito = AgregarCombo(pnlFiltros, x2, rowY4 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Condición de pago", x3, rowY4);
            cmbCondPago = AgregarCombo(pnlFiltros, x3, rowY4 + labelH, inputW);

            AgregarLabel(pnlFiltros, "Incluir anulados", x4, rowY4);
            chkIncluirAnulados = new CheckEdit
            {
                Location = new Point(x4, rowY4 + labelH + 4),
                Size = new Size(inputW, inputH),
                Text = ""
            };
            chkIncluirAnulados.Properties.Caption = "";
            pnlFiltros.Controls.Add(chkIncluirAnulados);

            // Recalcular altura del panel
            pnlFiltros.Height = rowY4 + labelH + inputH + 20;
        }

        /// <summary>
        /// Creates a caption label, adds it to the parent and returns it. Callers discard the
        /// result because the caption text never changes.
        /// </summary>
        private LabelControl AgregarLabel(Control parent, string texto, int x, int y)
        {
            var lbl = new LabelControl
            {
                Text = texto,
                Location = new Point(x, y),
                Font = new Font("Segoe UI", 8.5f),
                ForeColor = Color.FromArgb(80, 80, 80),
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };
            parent.Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Every combo gets a fixed 28 px height to match the text inputs.
        /// </summary>
        private ComboBoxEdit AgregarCombo(Control parent, int x, int y, int w)
        {
            var cmb = new ComboBoxEdit
            {
                Location = new Point(x, y),
                Size = new Size(w, 28)
            };
            // With the text editor disabled, the user can only pick listed items and cannot type
            // free text, so SelectedIndex always refers to a real entry.
            cmb.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            parent.Controls.Add(cmb);
            return cmb;
        }

        private TextEdit AgregarTexto(Control parent, int x, int y, int w, string nullText = "")
        {
            var txt = new TextEdit
            {
                Location = new Point(x, y),
                Size = new Size(w, 28)
            };
            // The prompt shows as a grey hint while the editor is empty.
            txt.Properties.NullValuePrompt = nullText;
            // Without this the hint appears only for a null value. With it, the hint also returns
            // after BtnLimpiar sets Text to an empty string.
            txt.Properties.NullValuePromptShowForEmptyValue = true;
            parent.Controls.Add(txt);
            return txt;
        }

        private void CargarCombos()
        {
            // Tipo
            cmbTipo.Properties.Items.AddRange(new object[] {
                "Todos", "Factura A", "Factura B", "Nota de Crédito A",
                "Nota de Crédito B", "Nota de Débito A", "Nota de Débito B"
            });
            cmbTipo.SelectedIndex = 0;

            // Punto de venta
            cmbPuntoVenta.Properties.Items.AddRange(new object[] {
                "Todos", "0001", "0002", "0003"
            });
            cmbPuntoVenta.SelectedIndex = 0;

            // Estado
            cmbEstado.Properties.Items.AddRange(new object[] {
                "Todos", "Activo", "Anulado"
            });
            cmbEstado.SelectedIndex = 0;

            // Moneda
            cmbMoneda.Properties.Items.AddRange(new object[] {
                "Todas", "ARS", "USD", "EUR"
            });
            cmbMoneda.SelectedIndex = 0;

            // Vendedor, Depósito
            cmbVendedor.Properties.Items.Add("Todos");
            cmbVendedor.SelectedIndex = 0;
            cmbDeposito.Properties.Items.Add("Todos");
            cmbDeposito.SelectedIndex = 0;

            // Condición de pago
            cmbCondPago.Properties.Items.AddRange(new object[] {
                "Todas", "Contado", "30 días", "60 días", "90 días"
            });
            cmbCondPago.SelectedIndex = 0;
        }

        #endregion

        #region Grid

        /// <summary>
        /// Switches off grouping, editing and focused-cell highlighting so the grid acts as a
        /// read-only list, then adds the columns and loads data.
        /// </summary>
        private void ConfigurarGrid()
        {
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView1.Appearance.HeaderPanel.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
            gridView1.Appearance.Row.Font = new Font("Segoe UI", 8.5f);
            gridView1.OptionsView.RowAutoHeight = false;

            // Columnas
            var columnas = new[] {
                new { Name = "Fecha", Caption = "Fecha", Width = 90 },
                new { Name = "Tipo", Caption = "Tipo", Width = 130 },
                new { Name = "PuntoVenta", Caption = "Punto de venta", Width = 100 },
                new { Name = "Numero", Caption = "Número", Width = 100 },
                new { Name = "ClienteProveedor", Caption = "Cliente / Proveedor", Width = 180 },
                new { Name = "Cuit", Caption = "CUIT", Width = 110 },
                new { Name = "Total", Caption = "Total", Width = 110 },
                new { Name = "Moneda", Caption = "Moneda", Width = 70 },
                new { Name = "Estado", Caption = "Estado", Width = 80 },
                new { Name = "Acciones", Caption = "Acciones", Width = 90 }
            };

            foreach (var col in columnas)
            {
                var gc = new GridColumn
                {
                    FieldName = col.Name,
                    Caption = col.Caption,
                    Visible = true,
                    Width = col.Width
                };
                gc.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                gridView1.Columns.Add(gc);
            }

            // The lookup by "Total" works because the loop above set FieldName to that string, and
            // the grid's column indexer finds columns by field name. Amounts are right-aligned so
            // their digits line up.
            gridView1.Columns["Total"].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;

            // Binds the data right after the columns exist, so the grid uses these predefined
            // columns.
            CargarDatosEjemplo();
        }

        /// <summary>
        /// Fills a DataTable with a fixed set of six rows, binds it to the grid and updates the
        /// counter from its row count.
        /// </summary>
        private void CargarDatosEjemplo()
        {
            var dt = new DataTable();
            // Columns added by name only default to string, so dates and totals are stored and
            // shown exactly as the preformatted text in the rows.
            dt.Columns.Add("Fecha");
            dt.Columns.Add("Tipo");
            dt.Columns.Add("PuntoVenta");
            dt.Columns.Add("Numero");
            dt.Columns.Add("ClienteProveedor");
            dt.Columns.Add("Cuit");
            dt.Columns.Add("Total");
            dt.Columns.Add("Moneda");
            dt.Columns.Add("Estado");
            dt.Columns.Add("Acciones");

            // Each row gives ten values in the same order as the columns above; DataTable.Rows.Add
            // maps values by position.
            dt.Rows.Add("24/05/2024", "Factura A",        "0001", "00001234", "Consumidor Final",      "30-99999999-9", "$  125.450,00", "ARS", "Activo",   "");
            dt.Rows.Add("24/05/2024", "Factura B",        "0001", "00001233", "Industrias SRL",        "30-71234567-8", "$  850.000,00", "ARS", "Activo",   "");
            dt.Rows.Add("23/05/2024", "Factura A",        "0002", "00000567", "Ferretería del Centro", "30-65432109-1", "$   45.230,00", "ARS", "Activo",   "");
            dt.Rows.Add("23/05/2024", "Factura B",        "0002", "00000566", "Metalúrgica SA",         "30-61987654-3", "$  325.600,00", "ARS", "Activo",   "");
            dt.Rows.Add("22/05/2024", "Nota de Crédito A","0001", "00000045", "Consumidor Final",      "30-99999999-9", "$ -12.500,00", "ARS", "Anulado",  "");
            dt.Rows.Add("22/05/2024", "Nota de Débito B", "0002", "00000032", "Distribuidora Norte SA", "30-71234567-8", "$   18.750,00", "ARS", "Activo",   "");

            gridControl1.DataSource = dt;
            // Called after binding so the label shows the six rows just loaded.
            ActualizarContador(dt.Rows.Count);
        }

        /// <summary>
        /// Sets "desde" to day 1 of the current month at midnight and "hasta" to the current moment
        /// including the time of day. BtnLimpiar calls this again, so a reset always gives the
        /// month to date.
        /// </summary>
        private void EstablecerFechasDefault()
        {
            dtpFechaDesde.DateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            dtpFechaHasta.DateTime = DateTime.Now;
        }

        private void ActualizarContador(int cantidad)
        {
            // Integer-to-string concatenation, so 6 becomes "6 comprobantes". The plural suffix is
            // also used for 1.
            lblCantidad.Text = cantidad + " comprobantes";
        }

        #endregion

        #region Eventos

        private void BtnBuscar_Click(object sender, EventArgs e)
        {
            // Only shows this information message and does not touch the grid or the filters.
            XtraMessageBox.Show("Implementar búsqueda con los filtros seleccionados.", "Buscar", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Resets every filter to the state set by CargarCombos and EstablecerFechasDefault. It
        /// leaves the grid data and the counter as they are.
        /// </summary>
        private void BtnLimpiar_Click(object sender, EventArgs e)
        {
            cmbTipo.SelectedIndex = 0;
            cmbPuntoVenta.SelectedIndex = 0;
            cmbEstado.SelectedIndex = 0;
            cmbMoneda.SelectedIndex = 0;
            cmbVendedor.SelectedIndex = 0;
            cmbDeposito.SelectedIndex = 0;
            cmbCondPago.SelectedIndex = 0;
            txtNumDesde.Text = "";
            txtNumHasta.Text = "";
            txtCliente.Text = "";
            txtCuit.Text = "";
            txtTotalDesde.Text = "";
            txtTotalHasta.Text = "";
            chkIncluirAnulados.Checked = false;
            EstablecerFechasDefault();
        }

        private void BtnExportar_Click(object sender, EventArgs e)
        {
            // The using statement applies to the if statement that follows, so the dialog is
            // disposed after the export and its message finish, or right away when the user
            // cancels.
            using (var folderDialog = new SaveFileDialog
            {
                Filter = "Excel (*.xlsx)|*.xlsx|PDF (*.pdf)|*.pdf",
                FileName = "Comprobantes_" + DateTime.Now.ToString("yyyyMMdd")
            })
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                // FilterIndex is 1-based and follows the order in Filter, so 1 means xlsx and any
                // other value, here only 2, means PDF.
                if (folderDialog.FilterIndex == 1)
                    gridControl1.ExportToXlsx(folderDialog.FileName);
                else
                    gridControl1.ExportToPdf(folderDialog.FileName);

                // No exception handling surrounds the export, so this message appears only when
                // the export call returned without throwing.
                XtraMessageBox.Show("Exportado correctamente.", "Exportar", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void frmComprobantes_Load(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Disposes the components container when one exists, then lets the base form dispose
        /// itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup that sets font-based auto-scaling, a client size, the form name and
        /// title, and subscribes frmComprobantes_Load to Load. SuspendLayout and
        /// ResumeLayout(false) group these changes so no layout runs in between.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(838, 465);
            Name = "frmComprobantes";
            Text = "frmComprobantes";
            Load += frmComprobantes_Load;
            ResumeLayout(false);
        }
    }
}
