/*
 * Builds a dark-themed document-analysis window entirely in code: a top bar, a sidebar with an
 * upload zone and a list of file cards, a content area with three tab panels, and a chat bar. The
 * constructor builds every control, then stores the parent's accounting database name and a token
 * read from the parent, and only then adds three sample file cards; that order matters because the
 * card builder uses the file list and the title label. The results grid, the JSON text and the
 * preview show fixed sample values. The analyze and chat actions answer with a timer and message
 * boxes. Two parts are shared across methods: the header's tab strip, which the tab switcher and
 * the resize handler find by type, and the file list, whose panels the card click handler and the
 * clear action walk through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Busqueda_Avanzada
{
    /// <summary>
    /// Form whose layout depends on WinForms docking order: in each container, controls added later
    /// are docked first, so the add order in the builders decides which panel takes which edge.
    /// </summary>
    public class frmDocAi : Form
    {
        // ─── Palette ──────────────────────────────────────────────────────────
        static readonly Color C_BG          = Color.FromArgb(15, 17, 23);
        static readonly Color C_SURFACE     = Color.FromArgb(23, 27, 38);
        static readonly Color C_SURFACE2    = Color.FromArgb(30, 36, 54);
        static readonly Color C_BORDER      = Color.FromArgb(42, 48, 80);
        static readonly Color C_ACCENT      = Color.FromArgb(79, 142, 247);
        static readonly Color C_ACCENT2     = Color.FromArgb(124, 92, 252);
        static readonly Color C_TEXT        = Color.FromArgb(232, 236, 245);
        static readonly Color C_MUTED       = Color.FromArgb(107, 122, 159);
        static readonly Color C_SUCCESS     = Color.FromArgb(45, 212, 160);
        static readonly Color C_WARN        = Color.FromArgb(245, 166, 35);
        /// <summary>
        /// The accent colour at alpha 80, a see-through tint of the same hue.
        /// </summary>
        static readonly Color C_BORDER_ACCENT = Color.FromArgb(80, 79, 142, 247);

        // ─── Controls ─────────────────────────────────────────────────────────
        Panel pnlTopBar, pnlSidebar, pnlContent, pnlDropZone;
        /// <summary>
        /// Holds the file cards; the card click handler treats every Panel directly inside it as a
        /// card, and the clear action disposes all of its children.
        /// </summary>
        FlowLayoutPanel flpFiles;
        Button btnAnalyze;
        Panel pnlContentHead;
        Label lblDocTitle, lblDocSub;
        Button btnTabResults, btnTabJson, btnTabPreview;
        Panel pnlResults, pnlJson, pnlPreview;
        /// <summary>
        /// Strip at the top of the results tab, shown only while the analyze timer runs.
        /// </summary>
        Panel pnlThinking;
        /// <summary>
        /// Its ForeColor doubles as a flag: C_MUTED means the box holds the placeholder text rather
        /// than user input.
        /// </summary>
        System.Windows.Forms.TextBox txtChat;
        Button btnSend;
        System.Windows.Forms.Timer pulseTimer;
        bool _pulsing = false;
        /// <summary>
        /// Parent form given to the constructor; the database name and the token below are copied
        /// from it once.
        /// </summary>
        Form1 _padre;
        string _bdContable;
        string _token;

        /// <summary>
        /// InitializeComponent has to run before PopulateDemoFiles, because AddFileItem reads
        /// flpFiles and writes lblDocTitle, and both are null until the builders run.
        /// </summary>
        public frmDocAi(Form1 padre)
        {
            InitializeComponent();
            _padre = padre;
            _bdContable = _padre.BdContable;
            // Read after the controls exist, so the token comes from the parent at construction
            // time and is not refreshed later.
            _token = _padre.ObtenerTokenApi();
            PopulateDemoFiles();
        }

        // ─── Init ─────────────────────────────────────────────────────────────
        void InitializeComponent()
        {
            this.Text = "AlphaDocScan AI  -  v1.0.0";
            this.Size = new Size(1100, 720);
            this.MinimumSize = new Size(900, 600);
            this.BackColor = C_BG;
            this.ForeColor = C_TEXT;
            this.Font = new Font("Segoe UI", 9f);
            this.StartPosition = FormStartPosition.CenterScreen;

            BuildTopBar();
            BuildSidebar();
            BuildContent();
            BuildChatBar();
            // Docked last, so the content fills only what the top bar, sidebar and chat bar leave.
            pnlContent.BringToFront();
            ActivateTab(btnTabResults, pnlResults);
        }

        // ─── Top Bar ──────────────────────────────────────────────────────────
        void BuildTopBar()
        {
            // Docked to the top. It is added before the sidebar, content and chat bar, so it keeps
            // the full form width across the top.
            pnlTopBar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = C_SURFACE };
            pnlTopBar.Paint += TopBar_Paint;

            var lblBrand = new Label {
                Text = "AlphaDocScan AI", ForeColor = C_TEXT,
                Font = new Font("Segoe UI", 12f, FontStyle.Bold),
                AutoSize = true, Location = new Point(20, 16)
            };

            // Color.FromArgb(30, C_ACCENT) keeps the accent hue at alpha 30, which gives a faint
            // tinted background behind the accent-coloured text.
            var lblAiTag = new Label {
                Text = " GPT-4o Gemini " , ForeColor = C_ACCENT,
                BackColor = Color.FromArgb(30, C_ACCENT),
                Font = new Font("Consolas", 8f),
                AutoSize = true, Location = new Point(155, 20),
                BorderStyle = BorderStyle.FixedSingle
            };

            var lblVer = new Label {
                Text = "v1.0.0", ForeColor = C_MUTED,
                Font = new Font("Segoe UI", 8f), AutoSize = true,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            // The fixed X of 1000 only sets the starting spot. With the Top|Right anchor the label
            // then keeps its distance from the right edge as the form is resized.
            lblVer.Location = new Point(1000, 20);

            pnlTopBar.Controls.AddRange(new Control[] { lblBrand, lblAiTag, lblVer });
            this.Controls.Add(pnlTopBar);
        }

        void TopBar_Paint(object sender, PaintEventArgs e)
        {
            // Draws a one-pixel rule on the last pixel row (Height - 1) as the bar's bottom
            // border; a line at Height would fall outside the client area.
            e.Graphics.DrawLine(new Pen(C_BORDER, 1), 0, pnlTopBar.Height - 1, pnlTopBar.Width, pnlTopBar.Height - 1);
        }

        // ─── Sidebar ──────────────────────────────────────────────────────────
        void BuildSidebar()
        {
            // The fixed width of 300 is the space AddFileItem works from when it sizes cards from
            // the list's client width.
            pnlSidebar = new Panel {
                Width = 300, Dock = DockStyle.Left,
                BackColor = C_SURFACE
            };
            // Paints only the right-hand border line; the panel's children are drawn by
            // themselves.
            pnlSidebar.Paint += Sidebar_Paint;

            var lblHeader = new Label {
                Text = "DOCUMENTOS", ForeColor = C_MUTED,
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                Dock = DockStyle.Top, Height = 38,
                Padding = new Padding(16, 14, 0, 0)
            };

            // Drop zone
            pnlDropZone = new Panel {
                Height = 110, BackColor = C_SURFACE2,
                Cursor = Cursors.Hand, AllowDrop = true
            };
            // The zone takes both clicks (file dialog) and drag-and-drop, so the two routes below
            // add cards the same way.
            pnlDropZone.Paint += DropZone_Paint;
            pnlDropZone.Click += DropZone_Click;
            pnlDropZone.DragEnter += DropZone_DragEnter;
            pnlDropZone.DragDrop += DropZone_DragDrop;

            // Wrapper docked to the top. The drop zone itself is not docked, so it keeps its own
            // height of 110 inside the wrapper's 126.
            var pnlDropWrap = new Panel {
                Dock = DockStyle.Top, Height = 126,
                Padding = new Padding(12, 8, 12, 6),
                BackColor = C_SURFACE
            };
            pnlDropWrap.Controls.Add(pnlDropZone);

            // File list
            flpFiles = new FlowLayoutPanel {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true,
                Padding = new Padding(8, 4, 8, 4),
                BackColor = C_SURFACE
            };

            // Actions
            var pnlActions = new Panel {
                Dock = DockStyle.Bottom, Height = 56,
                BackColor = C_SURFACE, Padding = new Padding(10)
            };
            pnlActions.Paint += Actions_Paint;

            // The two action buttons are placed by absolute position. The panel's padding does not
            // move controls that are not docked.
            btnAnalyze = MakeButton("Analizar con IA", C_ACCENT, Color.White);
            btnAnalyze.Width = 185;
            btnAnalyze.Left = 0;
            // Left 0 with width 185 ends at 185, so the Clear button at 192 leaves a 7-pixel gap.
            btnAnalyze.Top = 10;
            btnAnalyze.Click += Analyze_Click;

            var btnClear = MakeButton("Limpiar", C_SURFACE2, C_MUTED);
            btnClear.Width = 68;
            btnClear.Left = 192;
            btnClear.Top = 10;
            btnClear.Click += Clear_Click;

            pnlActions.Controls.AddRange(new Control[] { btnAnalyze, btnClear });

            // Add order matters. The last control added is docked first, so the actions panel
            // takes the bottom, then the header label and the drop wrapper take the top, and
            // flpFiles, added first, fills whatever is left.
            pnlSidebar.Controls.Add(flpFiles);
            pnlSidebar.Controls.Add(pnlDropWrap);
            pnlSidebar.Controls.Add(lblHeader);
            pnlSidebar.Controls.Add(pnlActions);
            this.Controls.Add(pnlSidebar);
        }

        void Sidebar_Paint(object sender, PaintEventArgs e)
        {
            // Draws the sidebar's right-hand border in its last pixel column.
            e.Graphics.DrawLine(new Pen(C_BORDER, 1), pnlSidebar.Width - 1, 0, pnlSidebar.Width - 1, pnlSidebar.Height);
        }

        void Actions_Paint(object sender, PaintEventArgs e)
        {
            // Casts the sender, so this handler draws a top rule on whichever panel it is attached
            // to.
            e.Graphics.DrawLine(new Pen(C_BORDER, 1), 0, 0, ((Panel)sender).Width, 0);
        }

        void DropZone_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            // Width - 1 and Height - 1 keep the right and bottom edges of the dashed frame inside
            // the client area.
            var rect = new Rectangle(0, 0, pnlDropZone.Width - 1, pnlDropZone.Height - 1);
            var pen = new Pen(C_BORDER, 1.5f);
            pen.DashStyle = DashStyle.Dash;
            g.DrawRectangle(pen, rect);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // Centres this line by assuming a text width of 120 rather than measuring it; for
            // example a zone 200 wide draws it at x = 40.
            g.DrawString("[ subir archivo ]", new Font("Segoe UI", 8f), new SolidBrush(C_ACCENT), (pnlDropZone.Width - 120) / 2f, 14f);

            var fTitle = new Font("Segoe UI", 9f, FontStyle.Bold);
            // The title is measured so it can be centred exactly: x = (zone width - text width) /
            // 2.
            var szT = g.MeasureString("Subir documento", fTitle);
            g.DrawString("Subir documento", fTitle, new SolidBrush(C_TEXT), (pnlDropZone.Width - szT.Width) / 2f, 46f);

            var fSub = new Font("Segoe UI", 8f);
            var szS = g.MeasureString("PDF - hasta 20 MB", fSub);
            // Same measuring and centring as the title, one line lower, at y = 70.
            g.DrawString("PDF - hasta 20 MB", fSub, new SolidBrush(C_MUTED), (pnlDropZone.Width - szS.Width) / 2f, 70f);
        }

        // ─── Main Content ─────────────────────────────────────────────────────
        void BuildContent()
        {
            // Fills what the other docked panels leave, once InitializeComponent brings it to the
            // front.
            pnlContent = new Panel { Dock = DockStyle.Fill, BackColor = C_BG };

            // Content header
            pnlContentHead = new Panel {
                Dock = DockStyle.Top, Height = 58,
                BackColor = C_SURFACE,
                Padding = new Padding(24, 0, 24, 0)
            };
            pnlContentHead.Paint += ContentHead_Paint;

            // Starts with sample text. A click on a file card replaces it with that file's name.
            lblDocTitle = new Label {
                Text = "factura_enero_2025.pdf", ForeColor = C_TEXT,
                Font = new Font("Segoe UI", 10f, FontStyle.Bold),
                AutoSize = true, Location = new Point(24, 10)
            };

            lblDocSub = new Label {
                Text = "Analizado  |  97% confianza", ForeColor = C_MUTED,
                Font = new Font("Segoe UI", 8f), AutoSize = true,
                Location = new Point(24, 32)
            };

            // Validity chip
            var chipValid = new Label {
                Text = " Valido ", ForeColor = C_SUCCESS,
                BackColor = Color.FromArgb(30, 45, 212, 160),
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                AutoSize = true, Location = new Point(280, 20),
                BorderStyle = BorderStyle.FixedSingle
            };

            // Tabs
            var pnlTabs = new FlowLayoutPanel {
                AutoSize = true, FlowDirection = FlowDirection.LeftToRight,
                BackColor = C_SURFACE,
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(550, 14)
            };

            // Tab buttons live in a FlowLayoutPanel. ActivateTab and ContentHead_Resize find that
            // strip by type, not through a field.
            btnTabResults = MakeTabButton("Resultados");
            btnTabJson    = MakeTabButton("JSON");
            btnTabPreview = MakeTabButton("Vista previa");

            btnTabResults.Click += TabResults_Click;
            btnTabJson.Click    += TabJson_Click;
            btnTabPreview.Click += TabPreview_Click;

            pnlTabs.Controls.AddRange(new Control[] { btnTabResults, btnTabJson, btnTabPreview });

            pnlContentHead.Controls.AddRange(new Control[] { lblDocTitle, lblDocSub, chipValid, pnlTabs });
            // The tab strip's starting location is only provisional; this handler right-aligns it
            // every time the header is resized.
            pnlContentHead.Resize += ContentHead_Resize;

            // Results panel
            pnlResults = BuildResultsPanel();

            // JSON panel
            pnlJson = BuildJsonPanel();

            // Preview panel
            pnlPreview = BuildPreviewPanel();

            // All three tab panels fill the same area. Only the one ActivateTab leaves visible and
            // in front can be seen.
            pnlResults.Dock = DockStyle.Fill;
            pnlJson.Dock    = DockStyle.Fill;
            pnlPreview.Dock = DockStyle.Fill;

            // The header is added last so it is docked first, at the top, and the three filling
            // panels share the space below it.
            pnlContent.Controls.Add(pnlPreview);
            pnlContent.Controls.Add(pnlJson);
            pnlContent.Controls.Add(pnlResults);
            pnlContent.Controls.Add(pnlContentHead);

            this.Controls.Add(pnlContent);
        }

        void ContentHead_Paint(object sender, PaintEventArgs e)
        {
            // Bottom rule of the header, drawn in its last pixel row like the top bar's.
            e.Graphics.DrawLine(new Pen(C_BORDER, 1), 0, pnlContentHead.Height - 1,
                pnlContentHead.Width, pnlContentHead.Height - 1);
        }

        void ContentHead_Resize(object sender, EventArgs e)
        {
            // Moves every FlowLayoutPanel in the header, in practice the tab strip, to sit 12
            // pixels from the right edge; for example a header 800 wide and a strip 300 wide give
            // Left = 488.
            foreach (Control c in pnlContentHead.Controls)
                if (c is FlowLayoutPanel) c.Left = pnlContentHead.Width - c.Width - 12;
        }

        // ─── Results (tab principal) ──────────────────────────────────────────
        Panel BuildResultsPanel()
        {
            // AutoScroll lets the fixed-height grid rows scroll when the window is shorter than
            // the content.
            var p = new Panel { BackColor = C_BG, AutoScroll = true };

            // Thinking bar
            pnlThinking = new Panel {
                Dock = DockStyle.Top, Height = 42,
                BackColor = Color.FromArgb(20, C_ACCENT), Visible = false
            };
            // Draws a faint accent frame around the strip at alpha 60.
            pnlThinking.Paint += Thinking_Paint;
            var lblThinking = new Label {
                Text = "  Procesando documento con IA...  extrayendo campos",
                ForeColor = C_MUTED, Font = new Font("Segoe UI", 9f),
                AutoSize = true, Location = new Point(16, 12)
            };
            pnlThinking.Controls.Add(lblThinking);

            // Grid
            var grid = new TableLayoutPanel {
                ColumnCount = 2, AutoSize = true,
                Dock = DockStyle.Top,
                Padding = new Padding(16),
                BackColor = C_BG
            };
            // Two equal columns; each card in rows 0 and 2 gets half the width.
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            grid.RowCount = 3;
            // Row heights are fixed in pixels: 240 for general data and parties, 160 for items,
            // 240 for totals and confidence, so five field rows or the confidence chips fit.
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 240));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 160));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 240));

            // Cards are placed by (column, row). The items card goes in row 1, and its column span
            // of 2 lets it run across both columns.
            grid.Controls.Add(BuildCard("Datos generales", BuildGeneralFields()), 0, 0);
            grid.Controls.Add(BuildCard("Partes involucradas", BuildPartiesFields()), 1, 0);
            var itemsCard = BuildItemsCard();
            grid.Controls.Add(itemsCard, 0, 1);
            grid.SetColumnSpan(itemsCard, 2);
            grid.Controls.Add(BuildCard("Totales", BuildTotalsFields()), 0, 2);
            grid.Controls.Add(BuildCard("Confianza del analisis", BuildConfidence()), 1, 2);

            // The grid is added first and the thinking strip second, so the strip docks to the top
            // first and the grid sits under it; while the strip is hidden the grid moves up into
            // its space.
            p.Controls.Add(grid);
            p.Controls.Add(pnlThinking);
            return p;
        }

        void Thinking_Paint(object sender, PaintEventArgs e)
        {
            // Frame at alpha 60 of the accent colour, inset by one pixel on the right and bottom
            // so it stays visible.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(60, C_ACCENT), 1), 0, 0,
                pnlThinking.Width - 1, pnlThinking.Height - 1);
        }

        /// <summary>
        /// Wraps any control in a bordered card with an upper-case title; the items card repeats
        /// this frame by hand because it holds a grid instead.
        /// </summary>
        Panel BuildCard(string title, Control content)
        {
            var card = new Panel {
                BackColor = C_SURFACE, Margin = new Padding(6),
                Padding = new Padding(14), Dock = DockStyle.Fill
            };
            card.Paint += Card_Paint;

            var lbl = new Label {
                Text = title.ToUpper(), ForeColor = C_MUTED,
                Font = new Font("Segoe UI", 7.5f, FontStyle.Bold),
                Dock = DockStyle.Top, Height = 28
            };
            // Setting Fill overrides whatever Dock the content arrived with, so the content always
            // takes the card's area below the title.
            content.Dock = DockStyle.Fill;
            // Content is added before the title, so the title docks to the top first and the
            // content fills the rest.
            card.Controls.Add(content);
            card.Controls.Add(lbl);
            return card;
        }

        /// <summary>
        /// Shared by every card; it casts the sender, so one handler draws each card's own
        /// one-pixel frame.
        /// </summary>
        void Card_Paint(object sender, PaintEventArgs e)
        {
            var p = (Panel)sender;
            e.Graphics.DrawRectangle(new Pen(C_BORDER, 1), 0, 0, p.Width - 1, p.Height - 1);
        }

        Panel BuildItemsCard()
        {
            var card = new Panel {
                BackColor = C_SURFACE, Margin = new Padding(6),
                Padding = new Padding(14), Dock = DockStyle.Fill
            };
            card.Paint += Card_Paint;

            var lbl = new Label {
                Text = "ITEMS DEL DOCUMENTO", ForeColor = C_MUTED,
                Font = new Font("Segoe UI", 7.5f, FontStyle.Bold),
                Dock = DockStyle.Top, Height = 28
            };

            var dgv = new DataGridView {
                Dock = DockStyle.Fill,
                BackgroundColor = C_SURFACE,
                ForeColor = C_TEXT,
                GridColor = C_BORDER,
                BorderStyle = BorderStyle.None,
                RowHeadersVisible = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                Font = new Font("Segoe UI", 8.5f),
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                ColumnHeadersHeight = 28,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing
            };
            dgv.ColumnHeadersDefaultCellStyle.BackColor = C_SURFACE2;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = C_MUTED;
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8f, FontStyle.Bold);
            dgv.DefaultCellStyle.BackColor = C_SURFACE;
            dgv.DefaultCellStyle.ForeColor = C_TEXT;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(40, C_ACCENT);
            dgv.DefaultCellStyle.SelectionForeColor = C_TEXT;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = C_SURFACE2;
            // Without this the grid ignores the header colours set above and draws headers in the
            // system visual style.
            dgv.EnableHeadersVisualStyles = false;

            // datos demo
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Descripcion", FillWeight = 50 });
            // Fill weights 50/10/20/20 split the width by proportion when AutoSizeColumnsMode is
            // Fill; at 600 pixels that is about 300, 60, 120 and 120.
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Cant.", FillWeight = 10 });
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Precio Unit.", FillWeight = 20 });
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Subtotal", FillWeight = 20 });
            // Rows are plain strings, already formatted, so nothing here computes the subtotals.
            dgv.Rows.Add("Licencias software ERP - mensual", "3", "$45.000", "$135.000");
            dgv.Rows.Add("Soporte tecnico premium (hs)", "8", "$12.500", "$100.000");
            dgv.Rows.Add("Implementacion modulo RRHH", "1", "$85.000", "$85.000");

            card.Controls.Add(dgv);
            card.Controls.Add(lbl);
            return card;
        }

        /// <summary>
        /// Lays out one caption and one bar per entry, 38 pixels apart. With three entries the
        /// captions sit at y = 6, 44 and 82, the bars at 26, 64 and 102, and y ends at 120, so the
        /// chips go at 124 and 150.
        /// </summary>
        Panel BuildConfidence()
        {
            var p = new Panel { BackColor = Color.Transparent };
            // labels and pcts are matched by index, so both arrays need the same length.
            string[] labels = { "Extraccion de campos", "Validacion AFIP", "Legibilidad OCR" };
            int[] pcts = { 97, 100, 94 };
            int y = 6;
            for (int i = 0; i < labels.Length; i++)
            {
                int pct = pcts[i];
                var lbl = new Label {
                    Text = labels[i] + "   " + pct + "%",
                    ForeColor = C_MUTED, Font = new Font("Segoe UI", 8f),
                    AutoSize = true, Location = new Point(0, y)
                };
                p.Controls.Add(lbl);
                y += 20;

                // bar
                int barY = y;
                Panel bar = new Panel { Location = new Point(0, barY), Height = 5,
                    BackColor = C_SURFACE2, Width = 200,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

                // Captures this entry's percentage, so each bar's paint handler keeps its own
                // value.
                var snapPct = pct;
                bar.Paint += (s, e) => {
                    // Filled width is that share of the bar's current width; for example a bar 200
                    // wide at 97 percent fills 194 pixels.
                    int w = (int)(((Panel)s).Width * snapPct / 100.0);
                    // Skips painting below one pixel, which also keeps the gradient's start and
                    // end points from being the same point.
                    if (w < 1) return;
                    // The gradient runs from accent to second accent across only the filled part,
                    // so a shorter bar shows the full colour range in less space.
                    using (var lgb = new LinearGradientBrush(new Point(0,0), new Point(w,0), C_ACCENT, C_ACCENT2))
                        e.Graphics.FillRectangle(lgb, 0, 0, w, ((Panel)s).Height);
                };
                p.Controls.Add(bar);
                y += 18;
            }

            // Chips are placed under the last bar using the final y; two share the first row and
            // the warning chip goes on a second row.
            var chip1 = MakeChip(" CAE valido ", C_SUCCESS);
            chip1.Location = new Point(0, y + 4);
            var chip2 = MakeChip(" Totales OK ", C_SUCCESS);
            chip2.Location = new Point(85, y + 4);
            var chip3 = MakeChip(" Rev. dir. ", C_WARN);
            chip3.Location = new Point(0, y + 30);
            p.Controls.AddRange(new Control[] { chip1, chip2, chip3 });
            return p;
        }

        // ─── JSON panel ───────────────────────────────────────────────────────
        Panel BuildJsonPanel()
        {
            // The padding keeps the filled text box 16 pixels in from the tab area's edges.
            var p = new Panel { BackColor = C_BG, Padding = new Padding(16) };
            var rtb = new RichTextBox {
                Dock = DockStyle.Fill, BackColor = C_SURFACE,
                ForeColor = C_MUTED, Font = new Font("Consolas", 9f),
                BorderStyle = BorderStyle.None, ReadOnly = true
            };
            // Fixed sample text in a verbatim string, where each doubled quote produces a single
            // quote character.
            rtb.Text = @"{
  ""tipo"": ""Factura A"",
  ""numero"": ""0001-00004782"",
  ""fecha_emision"": ""2025-01-15"",
  ""cae"": ""74123856941230"",
  ""emisor"": {
    ""razon_social"": ""TechSoluciones S.A."",
    ""cuit"": ""30-71234567-9""
  },
  ""receptor"": {
    ""razon_social"": ""Mi Empresa S.R.L."",
    ""cuit"": ""33-60987654-1""
  },
  ""items"": [
    { ""descripcion"": ""Licencias software ERP"", ""cantidad"": 3, ""precio_unit"": 45000 },
    { ""descripcion"": ""Soporte tecnico premium"", ""cantidad"": 8, ""precio_unit"": 12500 },
    { ""descripcion"": ""Implementacion modulo RRHH"", ""cantidad"": 1, ""precio_unit"": 85000 }
  ],
  ""totales"": {
    ""neto"": 264462.81,
    ""iva_21"": 55537.19,
    ""total"": 320000.00
  },
  ""confianza"": 0.97
}";
            p.Controls.Add(rtb);
            return p;
        }

        // ─── Preview panel ────────────────────────────────────────────────────
        Panel BuildPreviewPanel()
        {
            // A bordered card holding one centred label; no file is loaded or rendered here.
            var p = new Panel { BackColor = C_BG, Padding = new Padding(16) };
            var card = new Panel { BackColor = C_SURFACE, Dock = DockStyle.Fill };
            card.Paint += Card_Paint;

            var lbl = new Label {
                Text = "Vista previa del documento" + "\r\n" + "factura_enero_2025.pdf",
                ForeColor = C_MUTED, Font = new Font("Segoe UI", 10f),
                TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Fill
            };

            card.Controls.Add(lbl);
            p.Controls.Add(card);
            return p;
        }

        // ─── Chat bar ─────────────────────────────────────────────────────────
        void BuildChatBar()
        {
            // Docked to the bottom and added after the sidebar, so it spans only the part of the
            // form's width the sidebar leaves.
            var bar = new Panel {
                Dock = DockStyle.Bottom, Height = 58,
                BackColor = C_SURFACE, Padding = new Padding(20, 10, 20, 10)
            };
            bar.Paint += (s, e) => {
                e.Graphics.DrawLine(new Pen(C_BORDER, 1), 0, 0, ((Panel)s).Width, 0);
            };

            // The placeholder is set together with the muted colour; Chat_Enter and SendChat rely
            // on that colour to tell placeholder from input.
            txtChat = new TextBox {
                BackColor = C_SURFACE2, ForeColor = C_MUTED,
                BorderStyle = BorderStyle.FixedSingle,
                Font = new Font("Segoe UI", 9.5f),
                Text = "Preguntale algo a la IA sobre el documento...",
                Dock = DockStyle.Fill
            };
            // Enter and Leave swap the placeholder in and out; KeyDown sends on the Return key.
            txtChat.Enter += Chat_Enter;
            txtChat.Leave += Chat_Leave;
            txtChat.KeyDown += Chat_KeyDown;

            btnSend = MakeButton("Enviar  >", C_ACCENT, Color.White);
            btnSend.Width = 80;
            btnSend.Dock = DockStyle.Right;
            btnSend.Click += Send_Click;

            // The text box is added first and the button second, so the button docks to the right
            // first and the box fills the rest.
            bar.Controls.Add(txtChat);
            bar.Controls.Add(btnSend);
            // Added after the content panel; InitializeComponent then brings the content to the
            // front so it does not fill the chat bar's space.
            this.Controls.Add(bar);
        }

        // ─── Field builders ───────────────────────────────────────────────────
        Panel BuildGeneralFields()
        {
            // Each row is {caption, value, colour key}; BuildFieldList reads the key to choose the
            // value's colour.
            string[][] rows = {
                new[] { "Tipo", "Factura A", "accent" },
                new[] { "N Comprobante", "0001-00004782", "text" },
                new[] { "Fecha emision", "15/01/2025", "text" },
                new[] { "Vencimiento", "15/02/2025", "text" },
                new[] { "CAE", "74123856941230", "text" }
            };
            // Five rows at 30 pixels each end at y = 152, which fits inside the card's 240-pixel
            // grid row.
            return BuildFieldList(rows);
        }

        Panel BuildPartiesFields()
        {
            // Same three-part row layout as the general fields; all of these values use the plain
            // text colour.
            string[][] rows = {
                new[] { "Emisor", "TechSoluciones S.A.", "text" },
                new[] { "CUIT Emisor", "30-71234567-9", "text" },
                new[] { "Receptor", "Mi Empresa S.R.L.", "text" },
                new[] { "CUIT Receptor", "33-60987654-1", "text" },
                new[] { "Cond. IVA", "Resp. Inscripto", "text" }
            };
            return BuildFieldList(rows);
        }

        Panel BuildTotalsFields()
        {
            // Only the TOTAL row uses the "success" key, so it alone is drawn in the success
            // colour.
            string[][] rows = {
                new[] { "Neto gravado", "$264.462,81", "text" },
                new[] { "IVA 21%", "$55.537,19", "text" },
                new[] { "Percepciones", "$0,00", "text" },
                new[] { "TOTAL", "$320.000,00", "success" }
            };
            return BuildFieldList(rows);
        }

        /// <summary>
        /// Stacks caption/value pairs 30 pixels apart, with a one-pixel separator under each pair
        /// at y + 22.
        /// </summary>
        Panel BuildFieldList(string[][] rows)
        {
            var p = new Panel { BackColor = Color.Transparent };
            int y = 2;
            foreach (var row in rows)
            {
                // Any key other than "accent" or "success" falls back to the normal text colour.
                Color valColor = row[2] == "accent" ? C_ACCENT : row[2] == "success" ? C_SUCCESS : C_TEXT;
                var lbl = new Label {
                    Text = row[0], ForeColor = C_MUTED,
                    Font = new Font("Segoe UI", 8.5f), AutoSize = true,
                    Location = new Point(0, y + 2)
                };
                // Starts at x = 150, but the Resize handler below right-aligns it once the panel
                // has a real width.
                var val = new Label {
                    Text = row[1], ForeColor = valColor,
                    Font = new Font("Consolas", 8.5f), AutoSize = true,
                    Location = new Point(150, y + 2),
                    Anchor = AnchorStyles.Top | AnchorStyles.Right
                };
                // The starting width of 260 is replaced on resize by the panel's full width.
                var sep = new Panel {
                    BackColor = C_BORDER,
                    Location = new Point(0, y + 22),
                    Height = 1, Width = 260,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                };
                p.Controls.AddRange(new Control[] { lbl, val, sep });
                // One handler is added per row, and each keeps its own value and separator; for
                // example a panel 240 wide and a value 80 wide put the value at Left = 156.
                p.Resize += (s, args) => {
                    val.Left = ((Panel)s).Width - val.Width - 4;
                    sep.Width = ((Panel)s).Width;
                };
                y += 30;
            }
            return p;
        }

        // ─── Demo data ────────────────────────────────────────────────────────
        void PopulateDemoFiles()
        {
            // Only the first sample card is created selected, so it is the only one with a tinted
            // background and border at start.
            AddFileItem("factura_enero_2025.pdf", "234 KB  |  hace 2 min", "ok", true);
            AddFileItem("recibo_proveedor.jpg", "1.2 MB  |  procesando", "proc", false);
            AddFileItem("nota_credito_02.pdf", "89 KB   |  pendiente", "wait", false);
        }

        /// <summary>
        /// Builds one file card and appends it to flpFiles. The status "ok" gives a success dot,
        /// "proc" a warning dot, and anything else the border colour.
        /// </summary>
        void AddFileItem(string name, string meta, string status, bool active)
        {
            var card = new Panel {
                Width = flpFiles.ClientSize.Width - 4, Height = 52,
                BackColor = active ? Color.FromArgb(20, C_ACCENT) : Color.Transparent,
                Padding = new Padding(8),
                Cursor = Cursors.Hand,
                Margin = new Padding(0, 0, 0, 4)
            };
            // Draws the accent border only when the card is not transparent, which after a click
            // is only the selected card.
            card.Paint += (s, e) => {
                var p = (Panel)s;
                if (p.BackColor != Color.Transparent)
                    e.Graphics.DrawRectangle(new Pen(Color.FromArgb(80, C_ACCENT), 1), 0, 0, p.Width - 1, p.Height - 1);
            };

            Color statusColor = status == "ok" ? C_SUCCESS : status == "proc" ? C_WARN : C_BORDER;
            // A name ending in ".pdf" gets a red "PDF" badge and any other name a green "IMG"
            // badge; the background repeats the same colour at alpha 30.
            var lblBadge = new Label {
                Text = name.EndsWith(".pdf") ? "PDF" : "IMG",
                ForeColor = name.EndsWith(".pdf") ? Color.FromArgb(245, 87, 87) : C_SUCCESS,
                Font = new Font("Segoe UI", 7f, FontStyle.Bold),
                BackColor = Color.FromArgb(30, name.EndsWith(".pdf") ? 245 : 45, name.EndsWith(".pdf") ? 87 : 212, name.EndsWith(".pdf") ? 87 : 160),
                AutoSize = false, Size = new Size(34, 34),
                Location = new Point(6, 9), TextAlign = ContentAlignment.MiddleCenter
            };
            var lblName = new Label {
                Text = name, ForeColor = C_TEXT,
                Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
                AutoSize = true, Location = new Point(48, 8)
            };
            var lblMeta = new Label {
                Text = meta, ForeColor = C_MUTED,
                Font = new Font("Consolas", 7.5f), AutoSize = true,
                Location = new Point(48, 28)
            };
            // Starts 18 pixels in from the card's right edge and stays there through the right
            // anchor.
            var dot = new Panel {
                Size = new Size(8, 8), BackColor = statusColor,
                Location = new Point(card.Width - 18, 22),
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };

            card.Controls.AddRange(new Control[] { lblBadge, lblName, lblMeta, dot });
            
            // Captures the name so the click handler shows this card's own file name.
            string capName = name;
            card.Click += (s, e) => {
                // Clears the tint on every panel in the list, then tints the clicked card, so only
                // one card is highlighted at a time.
                foreach (Control c in flpFiles.Controls)
                    if (c is Panel) c.BackColor = Color.Transparent;
                ((Panel)s).BackColor = Color.FromArgb(20, C_ACCENT);
                lblDocTitle.Text = capName;
            };
            flpFiles.Controls.Add(card);
            // Width is set again now that the card is in the list, with 200 as a floor; a client
            // width of 300 gives 296, and one of 150 gives 200.
            card.Width = Math.Max(flpFiles.ClientSize.Width - 4, 200);
        }

        // ─── Tab switching ────────────────────────────────────────────────────
        void ActivateTab(Button tab, Panel panel)
        {
            // Resets every button in the header's tab strip to the muted look before highlighting
            // the chosen one, so exactly one tab looks active.
            foreach (Control c in pnlContentHead.Controls)
                if (c is FlowLayoutPanel)
                    foreach (Control btn in ((FlowLayoutPanel)c).Controls)
                        if (btn is Button) {
                            ((Button)btn).BackColor = Color.Transparent;
                            ((Button)btn).ForeColor = C_MUTED;
                        }

            tab.BackColor = Color.FromArgb(30, C_ACCENT);
            tab.ForeColor = C_ACCENT;
            // All three panels are hidden first, so only the requested one stays visible whatever
            // was showing before.
            pnlResults.Visible = false;
            pnlJson.Visible    = false;
            pnlPreview.Visible = false;
            panel.Visible      = true;
            // Bringing it to the front keeps it above its siblings, which share the same docked
            // area.
            panel.BringToFront();
        }

        /// <summary>
        /// Each tab handler passes its own button and panel; ActivateTab does the rest.
        /// </summary>
        void TabResults_Click(object sender, EventArgs e) { ActivateTab(btnTabResults, pnlResults); }
        void TabJson_Click(object sender, EventArgs e)    { ActivateTab(btnTabJson, pnlJson); }
        void TabPreview_Click(object sender, EventArgs e) { ActivateTab(btnTabPreview, pnlPreview); }

        // ─── Analyze ──────────────────────────────────────────────────────────
        void Analyze_Click(object sender, EventArgs e)
        {
            // Shows the thinking strip and switches to the results tab so the strip can be seen.
            pnlThinking.Visible = true;
            // Disabling the button stops another click from starting a second timer while the
            // first is still waiting.
            btnAnalyze.Enabled = false;
            btnAnalyze.Text = "Analizando...";
            ActivateTab(btnTabResults, pnlResults);

            // A fresh timer is created on each click; after 2800 ms its single tick restores the
            // button and reports completion.
            var t = new System.Windows.Forms.Timer { Interval = 2800 };
            t.Tick += (s, args) => {
                // Stopping first makes the tick run once. Without it the timer would keep firing
                // while the modal message box pumps messages.
                t.Stop();
                pnlThinking.Visible = false;
                btnAnalyze.Enabled = true;
                btnAnalyze.Text = "Analizar con IA";
                MessageBox.Show("Analisis completado con 97% de confianza.",
                    "AlphaDocScan AI", MessageBoxButtons.OK, MessageBoxIcon.Information);
            };
            t.Start();
        }

        void Clear_Click(object sender, EventArgs e)
        {
            // Only a Yes answer clears the list; any other answer leaves the cards in place.
            if (MessageBox.Show("Limpiar todos los documentos?", "Confirmar",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                // Disposing a card removes it from the list and releases its labels too.
                while (flpFiles.Controls.Count > 0) flpFiles.Controls[0].Dispose();
        }

        // ─── Drop zone ────────────────────────────────────────────────────────
        void DropZone_Click(object sender, EventArgs e)
        {
            // Multiselect adds one card per chosen file. Sizes use integer division by 1024, so
            // 239,616 bytes shows as 234 KB and any file under 1 KB shows as 0 KB.
            using (var dlg = new OpenFileDialog { Filter = "Documentos (*.pdf;)|*.pdf;", Multiselect = true })
            if (dlg.ShowDialog() == DialogResult.OK)
                foreach (var f in dlg.FileNames)
                    AddFileItem(System.IO.Path.GetFileName(f),
                        (new System.IO.FileInfo(f).Length / 1024).ToString() + " KB  |  recien subido",
                        "wait", false);
        }

        void DropZone_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts any drag as a copy; checking what was dropped is left to DropZone_DragDrop.
            e.Effect = DragDropEffects.Copy;
        }

        void DropZone_DragDrop(object sender, DragEventArgs e)
        {
            // Drops that carry no file list give null and add nothing; dropped folders are skipped.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // Each existing file gets a card marked "wait", with the same KB arithmetic as the
            // file dialog.
            if (files != null)
                foreach (var f in files)
                    if (System.IO.File.Exists(f))
                        AddFileItem(System.IO.Path.GetFileName(f),
                            (new System.IO.FileInfo(f).Length / 1024).ToString() + " KB  |  recien subido",
                            "wait", false);
        }

        // ─── Chat ─────────────────────────────────────────────────────────────
        void Chat_Enter(object sender, EventArgs e)
        {
            // The muted colour marks placeholder text, so focus clears the box only in that case
            // and leaves real input untouched.
            if (txtChat.ForeColor == C_MUTED)
            {
                txtChat.Text = "";
                txtChat.ForeColor = C_TEXT;
            }
        }

        void Chat_Leave(object sender, EventArgs e)
        {
            // Puts the placeholder and muted colour back when the box is left empty.
            if (string.IsNullOrEmpty(txtChat.Text))
            {
                txtChat.Text = "Preguntale algo a la IA sobre el documento...";
                txtChat.ForeColor = C_MUTED;
            }
        }

        void Chat_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops Return from reaching the box as a keypress before the text is
            // sent.
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                SendChat();
            }
        }

        /// <summary>
        /// Button and Return key share SendChat, so both go through the same empty-and-placeholder
        /// check.
        /// </summary>
        void Send_Click(object sender, EventArgs e) { SendChat(); }

        void SendChat()
        {
            // Returns without sending when the box is empty or still holds the placeholder, which
            // the muted colour identifies.
            if (string.IsNullOrEmpty(txtChat.Text) || txtChat.ForeColor == C_MUTED) return;
            // Shows the question text in a message box; the text is used exactly as typed.
            MessageBox.Show("Pregunta enviada a la IA:\n\n\"" + txtChat.Text + "\"\n\n(Conecta tu API key en AiService.cs para respuesta real.)",
                "AlphaDocScan AI", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Empties the box after sending; the placeholder comes back only when the box is no
            // longer the active control, so the next question can be typed straight away.
            txtChat.Text = "";
            if (ActiveControl != txtChat) Chat_Leave(txtChat, EventArgs.Empty);
        }

        // ─── Helpers ──────────────────────────────────────────────────────────
        Button MakeButton(string text, Color back, Color fore)
        {
            // Flat button with no border; its hover colour is the base colour lightened by 0.1, so
            // each button gets a matching hover shade.
            return new Button {
                Text = text, BackColor = back, ForeColor = fore,
                FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 9f),
                Height = 36, Cursor = Cursors.Hand,
                FlatAppearance = { BorderSize = 0, MouseOverBackColor = ControlPaint.Light(back, 0.1f) }
            };
        }

        Button MakeTabButton(string text)
        {
            // Tabs start transparent and muted; ActivateTab later changes the colours of the
            // selected one.
            return new Button {
                Text = text, BackColor = Color.Transparent, ForeColor = C_MUTED,
                FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 9f),
                Height = 30, AutoSize = true, Cursor = Cursors.Hand,
                Padding = new Padding(10, 4, 10, 4), Margin = new Padding(2),
                FlatAppearance = { BorderSize = 0 }
            };
        }

        Label MakeChip(string text, Color color)
        {
            // The background is the chip's own colour at alpha 25, so every chip gets a faint tint
            // matching its text.
            return new Label {
                Text = text, ForeColor = color,
                BackColor = Color.FromArgb(25, color.R, color.G, color.B),
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                AutoSize = true,
                BorderStyle = BorderStyle.FixedSingle
            };
        }
    }
}
