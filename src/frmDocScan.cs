/*
 * Lets a user open a PDF invoice, shows its first page as a zoomable, rotatable image, and sends
 * the whole file to a remote extraction service whose answer fills the form's fields. Answers are
 * cached on disk under a SHA-256 of the file contents, so reopening the same file skips the login
 * and the upload. The detected result held in FcIdentificadoIA is the shared state: filling the
 * controls, suggesting the document type and the supplier, creating a missing supplier and saving
 * all read it, so a document must be processed before anything can be saved. Saving checks the
 * chosen supplier, account, document type and numbers, then writes header, detail lines and ledger
 * entry inside one SQL transaction that is committed only after every step succeeds.
 */
using Alpha.Util;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Busqueda_Avanzada.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Alpha.Utilidades.General.Entidades;
using DevExpress.XtraEditors.Mask;

namespace Busqueda_Avanzada
{    
    public partial class frmDocScan : Form
    {  
        /// <summary>
        /// Scale factor applied to the image's pixel size when sizing picFactura;
        /// CalcularZoomInicial replaces this starting 1.0 with a fit-to-panel value each time a
        /// document loads.
        /// </summary>
        private float zoom = 1.0f;
        private RotateFlipType rotacionActual = RotateFlipType.RotateNoneFlipNone;
        /// <summary>
        /// Base64 of the entire selected file's bytes, not of the rendered page; this is what gets
        /// posted to the extraction service.
        /// </summary>
        private string imagenBase64 = "";

        /// <summary>
        /// Page image owned by the form: rotation changes it in place, and the PDF branch disposes
        /// the previous one before replacing it.
        /// </summary>
        private Image imagenOriginal;
        /// <summary>
        /// Cache folder under the application's startup path; btnAbrir_Click creates it on first
        /// use.
        /// </summary>
        private string carpetaDocumentos = System.IO.Path.Combine(Application.StartupPath, "Documentos");

        /// <summary>
        /// Last extraction result; it is reset to null at the start of each open, so a failed open
        /// leaves saving, supplier creation and number formatting refusing to act.
        /// </summary>
        private FacturaResponse FcIdentificadoIA = null;

        /// <summary>
        /// Company id kept as a string and converted with Convert.ToInt32 or Convert.ToInt16 where
        /// used, so a non-numeric value throws at those conversions.
        /// </summary>
        private string pEmpresaSeleccionada;
        /// <summary>
        /// Both lists are the lookups' data sources, kept so btGrabar_Click can map a lookup's
        /// EditValue back to the full row by Find.
        /// </summary>
        private List<Cuentas> listCuentasContables;
        private List<AgentesBusqueda> listAgentesProveedores;

        // Mapea el texto visible del combo de comprobantes con (idComprobante de Control_Comprobantes,
        // letra/tipo de comprobante).
        private readonly Dictionary<string, Tuple<int, string>> mapTiposDocumento = new Dictionary<string, Tuple<int, string>>()
        {
            { "Factura A",         new Tuple<int, string>(1,  "A") },
            { "Nota de Debito A",  new Tuple<int, string>(2,  "A") },
            { "Nota de Credito A", new Tuple<int, string>(3,  "A") },
            { "Factura B",         new Tuple<int, string>(6,  "B") },
            { "Nota de Debito B",  new Tuple<int, string>(7,  "B") },
            { "Nota de Credito B", new Tuple<int, string>(8,  "B") },
            { "Factura C",         new Tuple<int, string>(11, "C") },
            { "Nota de Debito C",  new Tuple<int, string>(12, "C") },
            { "Nota de Credito C", new Tuple<int, string>(13, "C") },
            { "Factura M",         new Tuple<int, string>(51, "M") }
        };

        /// <summary>
        /// Re-entry guard: ActualizarNumeroCompleto writes txPuntoVenta.Text, which raises
        /// EditValueChanging, which calls ActualizarNumeroCompleto again; the flag stops that
        /// second call immediately.
        /// </summary>
        private bool actualizandoNumeroCompleto = false;

        /// <summary>
        /// Builds the controls, then loads accounts, suppliers and document types; these loads read
        /// the database, so any data-access exception propagates out of the constructor and the
        /// form is never created.
        /// </summary>
        public frmDocScan(string _pEmpresaSeleccionada)
        {
            InitializeComponent();

            // The wheel handler is wired here in code; it drives zoom only while picFactura has
            // focus, which the MouseEnter handler also gives it.
            picFactura.MouseWheel += new MouseEventHandler(this.picFactura_MouseWheel);
            picFactura.Focus();

            pEmpresaSeleccionada = _pEmpresaSeleccionada;

            // CargarCuentaContable needs pEmpresaSeleccionada, so the field must be assigned on
            // the line above before this call.
            CargarCuentaContable();

            CargarAgentes();

            CargarTiposDeDocumento();
        }

        /// <summary>
        /// Fills the combo from the map's keys, so its entries are exactly the texts btGrabar_Click
        /// accepts; a text typed into the combo that is not a key gets rejected at save time.
        /// </summary>
        private void CargarTiposDeDocumento()
        {
            cbTipoDocumento.Properties.Items.Clear();
            foreach (string tipo in mapTiposDocumento.Keys)
            {
                cbTipoDocumento.Properties.Items.Add(tipo);
            }
        }

        /// <summary>
        /// Sets the combo only when the built text is an exact key of mapTiposDocumento; otherwise
        /// the current selection stays as it was. Example: FacturaNota "Nota de Credito" with
        /// TipoFactura "b" gives letter "B" and base "Nota de Credito", so "Nota de Credito B" is
        /// selected; TipoFactura "X" gives "Factura X", which is not a key, so nothing changes.
        /// </summary>
        private void SugerirTipoDeDocumento(string facturaNotaIA, string tipoFacturaIA)
        {
            if (string.IsNullOrEmpty(tipoFacturaIA)) return;

            // Letra del comprobante (A / B / C / M) a partir de TipoFactura (ej: "Factura A", "A", "Factura B")
            string letra = tipoFacturaIA.Trim().ToUpper().Replace("FACTURA", "").Trim();

            // Base del tipo (Factura / Nota de Debito / Nota de Credito) a partir de FacturaNota
            string nota = (facturaNotaIA ?? "").Trim().ToUpper();
            // The checks run in order, CRED before DEB, and any other text, including a null
            // FacturaNota, falls back to "Factura".
            string base2;
            if (nota.Contains("CRED")) base2 = "Nota de Credito";
            else if (nota.Contains("DEB")) base2 = "Nota de Debito";
            else base2 = "Factura";

            // Keys are case-sensitive and single-spaced, so the base and the letter must combine
            // into the exact key text, for example "Factura" + " " + "A".
            string sugerido = base2 + " " + letra;
            if (mapTiposDocumento.ContainsKey(sugerido))
            {
                cbTipoDocumento.Text = sugerido;
            }
        }

        /// <summary>
        /// Binds the supplier lookup to the database list, with Generadorid as the value and Nombre
        /// as the display text. If the query returns null, the lookup keeps its old source and
        /// listAgentesProveedores becomes null, which makes the CUIT suggestion and saving find
        /// nothing.
        /// </summary>
        private void CargarAgentes()
        {
            var dr = AgentesBusquedaDA.selectAll(5); // Todos Proveedores
            listAgentesProveedores = dr;
            if (dr != null)
            {
                lueAgente.Properties.DataSource = dr;
                lueAgente.Properties.ValueMember = "Generadorid";
                lueAgente.Properties.DisplayMember = "Nombre";
                // Clearing the columns first matters because btNuevoProveedor_Click calls this
                // method again after an insert; without it the Nombre and CUIT columns would be
                // added a second time.
                lueAgente.Properties.Columns.Clear();
                lueAgente.Properties.Columns.Add(new LookUpColumnInfo("Nombre", "Nombre"));
                lueAgente.Properties.Columns.Add(new LookUpColumnInfo("Cuit", "CUIT"));
                lueAgente.Properties.NullText = "(Seleccione un Proveedor)";
                // Keeps the popup at its current width but at least 400 pixels tall, and lets the
                // user resize it.
                lueAgente.Properties.PopupFormMinSize = new System.Drawing.Size(lueAgente.Properties.PopupWidth, 400);
                lueAgente.Properties.PopupSizeable = true;
            }
        }

        /// <summary>
        /// Selects the supplier whose CUIT matches the detected one after both are reduced to
        /// digits only, so "30-11-2" and "30 11 2" both compare as "30112". The new-supplier button
        /// is hidden first and shown only when a non-empty digit string finds no match.
        /// </summary>
        private void SugerirAgentePorCuit(string cuitEmisorIA)
        {
            btNuevoProveedor.Visible = false;
            if (string.IsNullOrEmpty(cuitEmisorIA) || listAgentesProveedores == null) return;

            // Normalizar (quitar guiones, espacios, etc.)
            string cuitNormalizado = new string(cuitEmisorIA.Where(char.IsDigit).ToArray());
            if (string.IsNullOrEmpty(cuitNormalizado)) return;

            // Find returns the first match in list order, so if two suppliers share the same
            // digits the earlier one is selected; suppliers with an empty CUIT are skipped.
            AgentesBusqueda encontrado = listAgentesProveedores.Find(a =>
                !string.IsNullOrEmpty(a.Cuit) &&
                new string(a.Cuit.Where(char.IsDigit).ToArray()) == cuitNormalizado);

            if (encontrado != null)
            {
                // Setting EditValue to the Generadorid selects the row because ValueMember was set
                // to Generadorid in CargarAgentes.
                lueAgente.EditValue = encontrado.Generadorid;
            }
            else
            {
                btNuevoProveedor.Visible = true;
            }
        }

        /// <summary>
        /// Creates a supplier from the detected issuer data after the user confirms, then reloads
        /// the lookup and selects the new row.
        /// </summary>
        private void btNuevoProveedor_Click(object sender, EventArgs e)
        {
            // Nothing happens until a document has been processed, because every value below comes
            // from the detected result.
            if (FcIdentificadoIA == null || FcIdentificadoIA.FacturaContable == null) return;

            // The name joins EmisorRazonSocial and NombreEmisor, drops double quotes and trims; if
            // both are empty it falls back to whatever is in txNombreEmisor.
            string razonSocial = ((FcIdentificadoIA.FacturaContable.EmisorRazonSocial ?? "")
                                  + " " + (FcIdentificadoIA.FacturaContable.NombreEmisor ?? "")).Replace("\"", "").Trim();

            if (string.IsNullOrWhiteSpace(razonSocial))
                razonSocial = txNombreEmisor.Text;

            // Names longer than 100 characters are cut to their first 100.
            if (razonSocial.Length > 100)
                razonSocial = razonSocial.Substring(0, 100);

            // A detected CUIT with no digits in it, or a null one, ends up empty, which the next
            // check turns into a message and an early return.
            string cuitNormalizado = new string((FcIdentificadoIA.FacturaContable.CuitEmisor ?? "")
                                               .Where(char.IsDigit).ToArray());

            if (string.IsNullOrEmpty(cuitNormalizado))
            {
                MessageBox.Show("No se detectó un CUIT del emisor para dar de alta el proveedor.", "Falta CUIT");
                return;
            }

            // Only an explicit Yes goes ahead; No or closing the box leaves the data untouched.
            DialogResult resp = MessageBox.Show(
                "¿Dar de alta un nuevo proveedor \"" + razonSocial + "\" (CUIT " + cuitNormalizado + ")?",
                "Nuevo Proveedor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (resp != DialogResult.Yes) return;

            try
            {
                // The returned id is what gets selected below, so the list must be reloaded first
                // or the lookup would have no row with that value.
                decimal idNuevoAgente = AgentesBusquedaDA.InsertProveedor(razonSocial, cuitNormalizado);
                CargarAgentes();
                lueAgente.EditValue = idNuevoAgente;
                btNuevoProveedor.Visible = false;
            }
            catch (Exception ex)
            {
                // Any failure in the insert or the reload is shown to the user, and the button
                // stays visible so the action can be retried.
                MessageBox.Show("Error al dar de alta el proveedor: " + ex.Message, "Error");
            }
        }

        /// <summary>
        /// Binds the account lookup to the company's account list, with CuentaNumero as the value,
        /// so btGrabar_Click later matches EditValue.ToString() against CuentaNumero.
        /// </summary>
        private void CargarCuentaContable()
        {
            // The second argument, 0, is passed through to the data layer unchanged.
            List<Cuentas> _di = CuentasDA.Cuentas_Buscador_Arbol(Convert.ToInt32(pEmpresaSeleccionada), 0);
            listCuentasContables = _di;
            if (_di != null)
            {
                lueCuentaContable.Properties.DataSource = _di;
                lueCuentaContable.Properties.ValueMember = "CuentaNumero";
                lueCuentaContable.Properties.DisplayMember = "CuentaNombre";
                // Columns are added without clearing first, which is fine here because the
                // constructor calls this method only once.
                lueCuentaContable.Properties.Columns.Add(new LookUpColumnInfo("CuentaNumero", "CuentaNumero"));
                lueCuentaContable.Properties.Columns.Add(new LookUpColumnInfo("CuentaNombre", "CuentaNombre"));
                lueCuentaContable.Properties.NullText = "(Seleccione una Cuenta";
                lueCuentaContable.Properties.PopupFormMinSize = new System.Drawing.Size(lueCuentaContable.Properties.PopupWidth, 400);
                lueCuentaContable.Properties.PopupSizeable = true;
            }
        }       

        /// <summary>
        /// Each click rotates the stored image 90 degrees clockwise in place and redraws at the
        /// same zoom, so the box's width and height swap. Example: 2000x2500 at zoom 0.2276 shows
        /// as 455x569 and becomes 569x455.
        /// </summary>
        private void btnRotar_Click(object sender, EventArgs e)
        {
            if (imagenOriginal == null) return;

            imagenOriginal.RotateFlip(RotateFlipType.Rotate90FlipNone);
            ActualizarZoom();
        }
    
        /// <summary>
        /// Each wheel event moves zoom by 0.1 regardless of how large e.Delta is, and only a lower
        /// limit of 0.1 applies. Example: 0.23 scrolled down twice gives 0.13 and then 0.03, which
        /// is raised to 0.1.
        /// </summary>
        private void picFactura_MouseWheel(object sender, MouseEventArgs e)
        {
            if (imagenOriginal == null) return;

            if (e.Delta > 0)
                zoom += 0.1f;
            else
                zoom -= 0.1f;

            if (zoom < 0.1f)
                zoom = 0.1f;

            ActualizarZoom();
        }
   
        /// <summary>
        /// Taking focus on mouse enter is what lets wheel events reach picFactura; the panel's
        /// AutoScroll then provides scroll bars when the enlarged picture outgrows it.
        /// </summary>
        private void picFactura_MouseEnter(object sender, EventArgs e)
        {
            picFactura.Focus();
        }
      
        /// <summary>
        /// The picture box uses StretchImage, so resizing it to image size times zoom is what
        /// actually scales the display. Example: 2000x2500 at 0.2276 gives 455x569 after the
        /// float-to-int truncation.
        /// </summary>
        private void ActualizarZoom()
        {
            if (imagenOriginal == null) return;

            // Reassigning the same Image object makes the box show the bitmap after an in-place
            // RotateFlip.
            picFactura.Image = imagenOriginal;
            picFactura.Width = (int)(imagenOriginal.Width * zoom);
            picFactura.Height = (int)(imagenOriginal.Height * zoom);
        }

        private void ActualizarZoom2()
        {
            if (imagenOriginal == null) return;

            picFactura.Image = imagenOriginal; // se asigna la imagen rotada
            picFactura.Width = (int)(imagenOriginal.Width * zoom);
            picFactura.Height = (int)(imagenOriginal.Height * zoom);
        }

        /// <summary>
        /// Runs the whole load path on the UI thread: pick a PDF, render its first page, hash the
        /// file, then either read the cached result or log in and call the service, and finally
        /// fill the controls. The button is disabled while this runs and the finally block turns it
        /// back on on every path except the dialog-cancel return, which does that itself.
        /// </summary>
        private void btnAbrir_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // The success marker from the previous document is hidden now and shown again only
            // after this one fills the controls.
            pbInformaciondetectada.Visible = false;
            lblInformaciondetectada.Visible = pbInformaciondetectada.Visible;
            btProcesar.Enabled = false;
            lblEstado.Text = "Procesando documento con IA...";

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Seleccionar factura";
            // The filter shows only .pdf files, so the PDF render branch is the usual path.
            ofd.Filter = "Archivos|*.pdf";

            if (ofd.ShowDialog() != DialogResult.OK)
            {
                Cursor = Cursors.Default;
                btProcesar.Enabled = true;
                return;
            }

            string archivo = ofd.FileName;
            // Only the file name is needed from here on, so the dialog is disposed right away.
            ofd.Dispose();

            // Forzar refresco UI antes del proceso pesado
            Activate();
            // Activate, Refresh and DoEvents paint the wait cursor and the status text before the
            // long blocking render and network calls start.
            this.Refresh();
            Application.DoEvents();

            // Clearing the previous result means an exception below leaves no stale data for
            // Grabar or the new-supplier button to use.
            FcIdentificadoIA = null;
            try
            {
                if (Path.GetExtension(archivo).ToLower() == ".pdf")
                {
                    using (var pdf = PdfiumViewer.PdfDocument.Load(archivo))
                    {
                        // Renders only page 0 at 2000x2500 pixels and 300 dpi, including
                        // annotations; other pages are not displayed.
                        using (var bmp = pdf.Render(0, 2000, 2500, 300, 300, PdfiumViewer.PdfRenderFlags.Annotations))
                        {
                            // The rendered image is copied into a new Bitmap, which replaces and
                            // releases the previous page, before the render and the PdfDocument
                            // are disposed by the using blocks.
                            imagenOriginal?.Dispose();
                            imagenOriginal = new Bitmap(bmp);
                        }
                    }
                }
                else
                {
                    // Non-PDF paths are loaded directly as an image.
                    imagenOriginal = Image.FromFile(archivo);
                }

                // CalcularZoomInicial already calls ActualizarZoom, so the call on the next line
                // draws the same size a second time.
                CalcularZoomInicial();
                ActualizarZoom();

                // Base64
                byte[] documentoBytes = File.ReadAllBytes(archivo);
                // The base64 is made from the file's raw bytes rather than the rendered bitmap, so
                // the service receives the original PDF.
                imagenBase64 = Convert.ToBase64String(documentoBytes);

                // =====================================================
                // CACHE DE RESULTADOS IA
                // =====================================================

                if (!Directory.Exists(carpetaDocumentos))
                {
                    Directory.CreateDirectory(carpetaDocumentos);
                }

                // The cache key depends on the file's contents only, so the same PDF under another
                // name or folder hits the same cache entry, and any change to its bytes produces a
                // new one.
                string hash = CalcularSHA256(archivo);

                // Cache entries are stored as 64 hexadecimal characters plus ".b64" inside
                // carpetaDocumentos.
                string archivoCache = Path.Combine(
                    carpetaDocumentos,
                    hash + ".b64");
                lblEstado.Text = "Archivo cargado correctamente";
                lblEstado.ForeColor = Color.Green;


                // ===============================
                // SI YA EXISTE EL RESULTADO IA
                // ===============================
                if (File.Exists(archivoCache))
                {
                    // A cache hit makes no network call at all; a corrupt or non-base64 file
                    // throws here and ends up in the catch block below.
                    string documentoResultadoB64 = File.ReadAllText(archivoCache);

                    // ===============================
                    // CONFIGURACIÓN JSON
                    // ===============================
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    };
                    // The same resolver and converter as the service path are used, so cached and
                    // fresh results are deserialized the same way.
                    settings.Converters.Add(new NullToDefaultConverter());

                    // ===============================
                    // BASE64 -> STRING JSON
                    // ===============================
                    string documentoResultadoJson =
                        Encoding.UTF8.GetString(
                            Convert.FromBase64String(documentoResultadoB64)
                        );

                    // ===============================
                    // JSON -> OBJETO
                    // ===============================
                    FcIdentificadoIA = JsonConvert.DeserializeObject<FacturaResponse>(documentoResultadoJson, settings);
                }
                else
                {
                    // Credentials come from the company's stored web-access data; if none are
                    // stored, the empty object gives null UserName and Password to the login call.
                    DatosAccesoWeb oDatWeb = CargarDatosAccesoWeb(Convert.ToInt16(pEmpresaSeleccionada));
                    paramsLogin oParametrosLogin = new paramsLogin()
                    {
                        UserName = oDatWeb.UserName,
                        Password = oDatWeb.Password
                    };
                    // Login and upload happen only on a cache miss; if either call throws, nothing
                    // is written to the cache and the next attempt calls the service again.
                    string sToken = ObtenerTokenApiADV(oParametrosLogin);
                    
                    // envío IA
                    FcIdentificadoIA = EnviarDocumento_AlphaDocAI(imagenBase64, sToken);

                    // ===============================
                    // OBJETO -> JSON
                    // ===============================
                    string documentoResultadoJson =
                        JsonConvert.SerializeObject(
                            FcIdentificadoIA,
                            Formatting.Indented
                        );

                    // ===============================
                    // JSON -> BASE64
                    // ===============================
                    string documentoResultadoB64 =
                        Convert.ToBase64String(
                            Encoding.UTF8.GetBytes(documentoResultadoJson)
                        );

                    // ===============================
                    // GUARDAR CACHE
                    // ===============================
                    File.WriteAllText(
                        archivoCache,
                        documentoResultadoB64
                    );
                }
               
                // Runs on both the cached and the fresh path, so the controls always show the
                // result exactly as it was stored.
                LlenarControlesFactura(FcIdentificadoIA);
                pbInformaciondetectada.Visible = true;
                lblInformaciondetectada.Visible = pbInformaciondetectada.Visible;
            }
            catch (Exception ex)
            {
                // The error is both shown in a message box and left in the red status label; the
                // finally block still restores the cursor and the button before the method
                // returns.
                MessageBox.Show(ex.Message);
                lblEstado.Text = ex.Message;
                lblEstado.ForeColor = Color.Red;
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
                btProcesar.Enabled = true;
            }

            // Reached only when no exception occurred, and it overwrites the earlier "Archivo
            // cargado correctamente" text.
            lblEstado.Text = "Documento procesado correctamente";
            lblEstado.ForeColor = Color.Green;
        }

        /// <summary>
        /// Rewrites the number and point-of-sale boxes from the detected values, zero-padded to 10
        /// and 5 digits. It reads FcIdentificadoIA rather than the boxes, so while a result is
        /// loaded, an edit to txPuntoVenta triggers this and the box is refilled from the detected
        /// data.
        /// </summary>
        private void ActualizarNumeroCompleto()
        {
            if (actualizandoNumeroCompleto) return;
            if (FcIdentificadoIA == null || FcIdentificadoIA.FacturaContable == null) return;

            actualizandoNumeroCompleto = true;
            try
            {
                string numero = FcIdentificadoIA.FacturaContable.NumeroFactura ?? "";
                string puntoVenta = FcIdentificadoIA.FacturaContable.PuntoDeVenta ?? "";

                long numeroValor, puntoVentaValor;
                // Numeric text is padded with zeros: "123" gives "0000000123" and a point of sale
                // "3" gives "00003". Text that long.TryParse rejects, such as empty, letters or
                // values beyond long's range, is kept exactly as detected.
                string numeroCompleto = long.TryParse(numero, out numeroValor) ? numeroValor.ToString("D10") : numero;
                string puntoVentaCompleto = long.TryParse(puntoVenta, out puntoVentaValor) ? puntoVentaValor.ToString("D5") : puntoVenta;

                txNumero.Text = numeroCompleto;
                txPuntoVenta.Text = puntoVentaCompleto;
            }
            finally
            {
                // Clearing the flag in finally keeps later calls working even if setting a text
                // box throws.
                actualizandoNumeroCompleto = false;
            }
        }

        private void txPuntoVenta_EditValueChanged(object sender, EventArgs e)
        {

        }

        // llenado campos/controles
        private void LlenarControlesFactura(FacturaResponse fcResp)
        {
            // With no FacturaContable in the result, every field keeps its previous content.
            if (fcResp.FacturaContable != null)
            {
                // ActualizarNumeroCompleto reads FcIdentificadoIA, which btnAbrir_Click sets to
                // this same object just before calling this method.
                ActualizarNumeroCompleto();
                txNombreEmisor.Text = fcResp.FacturaContable.EmisorRazonSocial + " " + fcResp.FacturaContable.NombreEmisor;
                SugerirTipoDeDocumento(fcResp.FacturaContable.FacturaNota, fcResp.FacturaContable.TipoFactura);
                txDirEmisor.Text = fcResp.FacturaContable.EmisorDireccion;
                txCondicionEmisor.Text = fcResp.FacturaContable.EmisorCondicionFrenteIVA;
                txCuitEmisor.Text = fcResp.FacturaContable.CuitEmisor;
                SugerirAgentePorCuit(fcResp.FacturaContable.CuitEmisor);

                txNombreReceptor.Text = fcResp.FacturaContable.NombreCliente;
                txCuitReceptor.Text = fcResp.FacturaContable.CuitCliente;

                txMoneda.Text = fcResp.FacturaContable.Moneda;

                // A missing date leaves the box empty instead of showing a default date.
                txFecha.Text = fcResp.FacturaContable.FechaFactura.HasValue
                    ? fcResp.FacturaContable.FechaFactura.Value.ToString("dd/MM/yyyy")
                    : "";
                if (fcResp.FacturaContable.Totales != null)
                {
                    var tot = fcResp.FacturaContable.Totales;

                    // N2 formats with two decimals and the current culture's separators, so these
                    // boxes are for display and are not parsed back when saving.
                    txSubtotal.Text    = tot.Subtotal.ToString("N2");
                    // The IVA shown is the sum of the 21, 10.5 and 27 percent amounts, the same
                    // sum btGrabar_Click writes to the header. Example: 210 + 0 + 0 shows as
                    // 210.00.
                    decimal IVA = tot.IVA21 + tot.IVA105 + tot.IVA27;
                    txIVA.Text         = IVA.ToString("N2");
                    txTotalFactura.Text = tot.Total.ToString("N2");
                    
                }
            }
            
        }

        /// <summary>
        /// Streams the file through SHA-256 and returns the 32-byte digest as 64 lower-case
        /// hexadecimal characters, two per byte through "x2".
        /// </summary>
        private string CalcularSHA256(string archivo)
        {
            using (var stream = File.OpenRead(archivo))
            {
                SHA256 sha = SHA256.Create();

                byte[] hash = sha.ComputeHash(stream);
                sha.Dispose();

                StringBuilder sb = new StringBuilder();

                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));

                return sb.ToString();
            }
        }

        /// <summary>
        /// Chooses the largest zoom at which the whole image fits the panel in both directions.
        /// Example: a 598x569 panel and a 2000x2500 page give 0.299 by width and 0.2276 by height,
        /// so 0.2276 is used.
        /// </summary>
        private void CalcularZoomInicial()
        {
            if (imagenOriginal == null) return;

            float zoomAncho = (float)panel1.Width / imagenOriginal.Width;
            float zoomAlto = (float)panel1.Height / imagenOriginal.Height;

            zoom = Math.Min(zoomAncho, zoomAlto);

            ActualizarZoom();
        }

        /// <summary>
        /// Always returns an object: when the data layer finds nothing it returns an empty
        /// DatosAccesoWeb instead of null.
        /// </summary>
        private DatosAccesoWeb CargarDatosAccesoWeb(Int32 nEmpresa)
        {
            DatosAccesoWeb DatosAccesoWeb = new DatosAccesoWeb();
            // Convert.ToInt16 throws an OverflowException for a company number outside the Int16
            // range.
            DatosAccesoWeb DatosAccesoWeb_Aux = DatosPersonalizadosDA.getDatosAccesoWeb(Convert.ToInt16(nEmpresa), string.Empty);
            if (DatosAccesoWeb_Aux != null)
            {
                DatosAccesoWeb = DatosAccesoWeb_Aux;
            }
            return DatosAccesoWeb;
        }

        /// <summary>
        /// Login request body; Proyecto is never set here, so it is serialized as null.
        /// </summary>
        public class paramsLogin
        {
            public string UserName { get; set; }
            public string Password { get; set; }
            public string Proyecto { get; set; }
        }

        public class paramsLoginPM
        {
            public string usuario { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Login response; only AccessToken is read.
        /// </summary>
        public class Rtalogin
        {
            public string RefreshToken { get; set; }
            public string AccessToken { get; set; }
        }

        public class paramsBusquedaCaratula
        {
            public string      EmpresaId {get;set;}
            public string      CuitImportador {get;set;}
            public string FechaCreacionDesde {get;set;}
            public string FechaCreacionHasta {get;set;}
        }

        /// <summary>
        /// Posts the credentials as JSON to the login endpoint and returns the access token from
        /// the response. A non-success HTTP status makes WebClient throw, and a body that
        /// deserializes to null makes the AccessToken read throw; both reach the catch in
        /// btnAbrir_Click.
        /// </summary>
        private string ObtenerTokenApiADV(paramsLogin p_Login)
        {
            string json = JsonConvert.SerializeObject(p_Login, Formatting.Indented);
            byte[] datos = Encoding.UTF8.GetBytes(json);
            byte[] respuesta;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                respuesta = client.UploadData("https://login-api.example/Account/validlogin", "POST", datos);
            }
            string documentoResultadoJson = Encoding.UTF8.GetString(respuesta);
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            // The camel-case resolver only affects property naming; matching on read is
            // case-insensitive in Newtonsoft, so accessToken or AccessToken both fill the
            // property.
            Rtalogin obj = JsonConvert.DeserializeObject<Rtalogin>(documentoResultadoJson, settings);
            string toker = obj.AccessToken;
            return toker;
        }

        /// <summary>
        /// Reads the HTTP status from the WebClient's private m_WebResponse field by reflection. If
        /// the field is missing or does not hold an HttpWebResponse, it returns 0 with a null
        /// description.
        /// </summary>
        private static int GetStatusCode(WebClient client, out string statusDescription)
        {
            FieldInfo responseField = client.GetType().GetField("m_WebResponse", BindingFlags.Instance | BindingFlags.NonPublic);
            if (responseField != null)
            {
                if (responseField.GetValue(client) is HttpWebResponse response)
                {
                    statusDescription = response.StatusDescription;
                    return (int)response.StatusCode;
                }
            }

            statusDescription = null;
            return 0;
        }

        /// <summary>
        /// Sends the file as base64 JSON with the bearer token and deserializes the answer into a
        /// FacturaResponse. Only a successful response reaches the deserialization, because
        /// UploadData throws on an HTTP error.
        /// </summary>
        private FacturaResponse EnviarDocumento_AlphaDocAI(
            string factura64,
            string Token)
        {
            FacturaResponse FacturaResponse_Aux = null;

            // The type is fixed as PDF, matching the only file type the open dialog offers.
            PedidoExtraerDatosFactura da = new PedidoExtraerDatosFactura
            {
                archivoBase64 = factura64,
                extension = "pdf",
                mimeType = "application/pdf"
            };

            string json = JsonConvert.SerializeObject(
                da,
                Formatting.Indented);

            byte[] datos = Encoding.UTF8.GetBytes(json);
            byte[] respuesta;
            int statusCode;
            string statusDescription;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;
                respuesta = client.UploadData(
                    "https://docai.example/api/RAG/ExtraerDatosFactura",
                    "POST",
                    datos);
                // Must be read before the using block ends, while the client and its last response
                // still exist.
                statusCode = GetStatusCode(client, out statusDescription);
            }

            string documentoResultadoJson = Encoding.UTF8.GetString(respuesta);

            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            // The same converter as the cache-read path, so fresh and cached results go through
            // identical settings.
            settings.Converters.Add(new NullToDefaultConverter());

            try
            {
                FacturaResponse_Aux =
                    JsonConvert.DeserializeObject<FacturaResponse>(
                        documentoResultadoJson,
                        settings);
            }
            catch (Exception ex)
            {
                // The parse error goes to the debug output and is rethrown unchanged, so
                // btnAbrir_Click shows it and no cache file is written.
                System.Diagnostics.Debug.Print(ex.Message);
                throw;
            }

            return FacturaResponse_Aux;
        }

        /// <summary>
        /// Imports the processed invoice as a purchase. The checks run in screen order and each one
        /// stops with a message, then after a Yes confirmation a single SQL transaction runs
        /// duplicate, closed-period and ledger-number checks and writes header, details and ledger
        /// entry.
        /// </summary>
        private void btGrabar_Click(object sender, EventArgs e)
        {
            if (FcIdentificadoIA == null || FcIdentificadoIA.FacturaContable == null)
            {
                MessageBox.Show("Primero hay que abrir y procesar un documento.");
                return;
            }

            FacturaContable fc = FcIdentificadoIA.FacturaContable;

            if (fc.Totales == null)
            {
                MessageBox.Show("El documento no tiene Totales detectados por la IA.");
                return;
            }
            if (lueAgente.EditValue == null)
            {
                MessageBox.Show("Debe seleccionar el Agente/Proveedor.", "Falta el agente");
                return;
            }

            // EditValue holds the Generadorid set by CargarAgentes, so it is converted to decimal
            // and looked up again to confirm the row is still in the current list.
            decimal idAgenteSeleccionado = Convert.ToDecimal(lueAgente.EditValue);
            AgentesBusqueda agenteSeleccionado = listAgentesProveedores == null ? null :
                listAgentesProveedores.Find(a => a.Generadorid == idAgenteSeleccionado);

            if (agenteSeleccionado == null)
            {
                MessageBox.Show("No se encontró el agente/proveedor seleccionado.", "Agente inválido");
                return;
            }

            if (lueCuentaContable.EditValue == null)
            {
                MessageBox.Show("Debe seleccionar la Cuenta Contable.", "Falta la cuenta contable");
                return;
            }

            // Account values are compared as strings, because CuentaNumero is the lookup's
            // ValueMember.
            string cuentaContableSeleccionada = lueCuentaContable.EditValue.ToString();
            Cuentas cuentaSeleccionada = listCuentasContables == null ? null :
                listCuentasContables.Find(c => c.CuentaNumero == cuentaContableSeleccionada);

            if (cuentaSeleccionada == null)
            {
                MessageBox.Show("No se encontró la cuenta contable seleccionada.", "Cuenta contable inválida");
                return;
            }

            // Tipo de comprobante (combo visible en la pantalla de DocScan)
            if (string.IsNullOrEmpty(cbTipoDocumento.Text) || !mapTiposDocumento.ContainsKey(cbTipoDocumento.Text))
            {
                MessageBox.Show("Debe seleccionar el Tipo de Documento.", "Falta el tipo de documento");
                return;
            }
            // Both the id and the letter come from the same map entry, so they always agree; for
            // example "Factura B" gives 6 and "B".
            int idComprobante = mapTiposDocumento[cbTipoDocumento.Text].Item1;
            string letraComprobante = mapTiposDocumento[cbTipoDocumento.Text].Item2;

            if (string.IsNullOrEmpty(txPuntoVenta.Text))
            {
                MessageBox.Show("Debe ingresar el Punto de Venta.", "Falta el punto de venta");
                return;
            }

            int numeroComprobante;
            // The comprobante number is parsed from the detected NumeroFactura, not from the
            // padded text box, and int.TryParse rejects empty text, letters and values above
            // 2147483647.
            if (!int.TryParse(fc.NumeroFactura, out numeroComprobante))
            {
                MessageBox.Show("El Número de comprobante detectado no es válido: " + fc.NumeroFactura);
                return;
            }

            int _pEmpresa = Convert.ToInt32(pEmpresaSeleccionada);
            // With no detected date, today's date is used for imputation and for every date field
            // derived from it.
            DateTime fechaImputacion = (fc.FechaFactura ?? DateTime.Now).Date;

            // Only Yes reaches the switch case; No and Cancel end the method without touching the
            // database.
            DialogResult res = MessageBox.Show("¿Confirma Importar el comprobante: " + fc.NumeroFactura + " de " + fc.NombreEmisor + "?", "¡Atención!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            switch(res)
            {
                case DialogResult.Yes:
                    using (SqlConnection conexion = new SqlConnection(Configuracion.ConnectionString))
                    {
                        conexion.Open();
                        // Every return before Commit leaves the transaction uncommitted, and
                        // disposing it at the end of this using block rolls back anything already
                        // written.
                        using (SqlTransaction transaccion = conexion.BeginTransaction())
                        {
                            try
                            {       
                                // A non-zero result means a comprobante with the same supplier,
                                // type, number, letter and point of sale already exists.
                                decimal nControl_Comprobantes = MisComprobantesDA.Control_Comprobantes(
                                                                    conexion,
                                                                    transaccion,
                                                                    0,
                                                                    _pEmpresa,
                                                                    Convert.ToInt32(idAgenteSeleccionado),
                                                                    38, // 38 Compra SU , NRO OrigenImportacion
                                                                    2, // 2 MONOTRIBUTO - Generacion por tipo de comprobante  
                                                                    idComprobante,
                                                                    numeroComprobante,
                                                                    letraComprobante,
                                                                    txPuntoVenta.Text
                                                                );
                                if(nControl_Comprobantes != 0)
                                {
                                    MessageBox.Show("Ya existe un comprobante cargado con esos datos.", "Comprobante duplicado");
                                    return;
                                }

                                // A non-zero result stops the import with the message about
                                // invoicing or payments.
                                decimal nCompras_Vtas_Control_GrabarParam1 = MisComprobantesDA.Compras_Vtas_Control_Grabar(
                                                                                    conexion,
                                                                                    transaccion,
                                                                                    0,
                                                                                    38 // 38 Compra SU , NRO OrigenImportacion
                                                                                );
                                if(nCompras_Vtas_Control_GrabarParam1 != 0)
                                {
                                    MessageBox.Show("El comprobante ya está facturado o tiene pagos/cobranzas asociados.", "Comprobante con movimientos asociados");
                                    return;
                                }

                                string sMensaje;
                                // Here the meaning is reversed: zero means the module is closed
                                // for fechaImputacion, and sMensaje carries the text shown to the
                                // user.
                                decimal nControl_CierresMensuales_Modulos = MisComprobantesDA.Control_CierresMensuales_Modulos(
                                                                                conexion,
                                                                                transaccion,
                                                                                1, // 1 BBCC,
                                                                                38, // 38 Compra SU , NRO OrigenImportacion                                                                                
                                                                                fechaImputacion,
                                                                                out sMensaje
                                                                            );
                                if(nControl_CierresMensuales_Modulos == 0)
                                {
                                    MessageBox.Show(sMensaje, "El Módulo se encuentra cerrado consulte con el Administrador");
                                    return;
                                }

                                decimal nAsientoGlobal;
                                decimal nAsientoPort;
                                // A non-zero return is failure; on success the two out values are
                                // the ledger numbers given to the header below.
                                int holdNumerodeAsientosIns = MisComprobantesDA.NumerosdeAsientos_Ins(
                                                                    conexion,
                                                                    transaccion,
                                                                    _pEmpresa,
                                                                    out nAsientoGlobal,
                                                                    out nAsientoPort
                                                                );
                                if (holdNumerodeAsientosIns != 0)
                                {
                                    MessageBox.Show("No se pudieron obtener los números de asiento.", "Error");
                                    return;
                                }

                                // valida asientos existentes
                                decimal nControlNumerosdeAsientos_Existentes = MisComprobantesDA.Control_NumerosdeAsientos_Existentes(
                                                                                conexion,
                                                                                transaccion,
                                                                                _pEmpresa,
                                                                                nAsientoGlobal,
                                                                                nAsientoPort
                                                                            );
                                // Re-checks that the numbers just obtained are not already in use
                                // before anything is written.
                                if(nControlNumerosdeAsientos_Existentes != 0)
                                {
                                    MessageBox.Show("El número de asiento ya existe.", "Número de asiento duplicado");
                                    return;
                                }

                                // Header of the purchase: currency fields and exchange rates are
                                // fixed at 1, and every surcharge, discount and rate field is zero
                                // or empty.
                                MisComprobantesDA.Compras_Header header = new MisComprobantesDA.Compras_Header();
                                header.Ins_Upd = 0;
                                header.CreadoPor = 1;
                                header.Creadoel = DateTime.Now;
                                header.ModificadoPor = 1;
                                header.ModificadoEl = DateTime.Now;
                                header.Id_Empresa = _pEmpresa;
                                header.Id_Agente_Asiento = Convert.ToInt32(idAgenteSeleccionado);
                                header.FechaAsiento = fechaImputacion;
                                header.IdModulo = 38; // 38 Compra SU , NRO OrigenImportacion
                                header.IdOperacion = 2; // 2 MONOTRIBUTO - Generacion por tipo de comprobante
                                header.N_AsientoGlobal = nAsientoGlobal;
                                header.N_AsientoPort = nAsientoPort;
                                header.IdComprobante = idComprobante;
                                header.N_Comprobante = numeroComprobante;
                                header.N_Comprobante_Letra = letraComprobante;
                                header.N_Comprobante_Sucursal = txPuntoVenta.Text;
                                // Joins letter, padded point of sale and the detected number as
                                // typed by the service. Example: "A" + "00003" + "123" gives
                                // "A00003123".
                                header.N_ComprobanteFiscal = letraComprobante + txPuntoVenta.Text + fc.NumeroFactura;
                                header.F_Comprobante = fechaImputacion;
                                header.F_Concertacion = fechaImputacion;
                                // The due date falls back to the imputation date when none was
                                // detected.
                                header.F_Vencimiento = (fc.FechaVencimiento ?? fechaImputacion).Date;
                                header.idMonedaUC = 1;
                                header.idMonedaOp = 1;
                                header.TipodeCambioUC_MP = 1;
                                header.TipodeCambio = 1;
                                header.TipodeCambio_Modo = "Concertado";
                                header.Observaciones = fc.Observaciones ?? "";
                                // Amounts come straight from the detected totals, not from the
                                // formatted read-only boxes.
                                header.Total = fc.Totales.Total;
                                // The principal is taxed plus untaxed net. Example: 1000 + 200
                                // gives 1200, with IVA 210 from the 21, 10.5 and 27 percent
                                // amounts.
                                header.principal_orig = fc.Totales.SubtotalGravadoConIVA + fc.Totales.SubTotalNoGrabadoConIVA;
                                header.IVA_Gral_orig = fc.Totales.IVA21 + fc.Totales.IVA105 + fc.Totales.IVA27;
                                header.IVA_Perc_orig = fc.Totales.PercepcionIVA;
                                header.IIBB_Perc_orig = fc.Totales.Iibb;
                                header.IG_Perc_orig = 0; // Ganancias, no provisto por la AI
                                header.Recarg_Com_orig = 0;
                                header.Recarg_Fin_orig = 0;
                                header.Desc_Com_orig = 0;
                                header.Desc_Fin_orig = 0;
                                header.Tasa_IVA_Recarg_Com = 0;
                                header.Tasa_IVAPer_Recarg_Com = 0;
                                header.Tasa_IIBB_Recarg_Com = 0;
                                header.Tasa_IG_Recarg_Com = 0;
                                header.Tasa_IVA_Recarg_Fin = 0;
                                header.Tasa_IVAPer_Recarg_Fin = 0;
                                header.Tasa_IIBB_Recarg_Fin = 0;
                                header.Tasa_IG_Recarg_Fin = 0;
                                header.Tasa_IVA_Desc_Com = 0;
                                header.Tasa_IVAPer_Desc_Com = 0;
                                header.Tasa_IIBB_Desc_Com = 0;
                                header.Tasa_IG_Desc_Com = 0;
                                header.Tasa_IVA_Desc_Fin = 0;
                                header.Tasa_IVAPer_Desc_Fin = 0;
                                header.Tasa_IIBB_Desc_Fin = 0;
                                header.Tasa_IG_Desc_Fin = 0;
                                header.Observ_Recarg_Com = "";
                                header.Observ_Recarg_Fin = "";
                                header.Observ_Desc_Com = "";
                                header.Observ_Desc_Fin = "";
                                header.Ingreso_a_Stock = "Si";
                                header.Condicion_Imp = 1;
                                header.Nombre_Proveedor_Generico = "";
                                header.Documento_Numero_Generico = "";
                                header.IIBB_Perc_BsAs_orig = 0;
                                header.Jurisdiccion = "";
                                header.Tipo_Ingreso = 0;
                                header.Id_CondIVA = 1;

                                decimal holdCompras_Header_Ins_Upd = MisComprobantesDA.Compras_Header_Ins_Upd(
                                                                        conexion,
                                                                        transaccion,
                                                                        header
                                                                    );
                                // The return value is the new header id used by every detail line,
                                // so zero or a negative value stops before any detail is written.
                                if (holdCompras_Header_Ins_Upd <= 0)
                                {
                                    MessageBox.Show("No se pudo grabar el encabezado de la compra.", "Error al grabar");
                                    return;
                                }

                                // Detalle de la compra (COMPRAS_DETAIL): se graba UN detalle por cada tasa de
                                // impuesto detectada en la AI, con su importe neto asociado a esa tasa.
                                //     · Tasa_Gravado   -> alicuota general (21/10.5/27): Neto = SubtotalGravadoConIVA, IVA = IVA21+IVA105+IVA27
                                //     · Tasa_NoGravado -> exento/no gravado: Neto = SubTotalNoGrabadoConIVA, IVA = 0
                                var rawTasas = new Tuple<string, decimal, decimal>[]
                                {
                                    new Tuple<string, decimal, decimal>("Gravado",
                                        fc.Totales.SubtotalGravadoConIVA,
                                        fc.Totales.IVA21 + fc.Totales.IVA105 + fc.Totales.IVA27),
                                    new Tuple<string, decimal, decimal>("No Gravado",
                                        fc.Totales.SubTotalNoGrabadoConIVA,
                                        0)
                                };

                                // Stays false if both rows were skipped, which the check after the
                                // loop turns into an error.
                                bool seGraboDetalle = false;
                                foreach (var t in rawTasas)
                                {
                                    // A row is written only if it has a net amount or an IVA
                                    // amount. Example: gravado 1000 with IVA 210 and no-gravado 0
                                    // writes one "Gravado" line of 1000 plus 210 and skips the
                                    // other.
                                    if (t.Item2 == 0 && t.Item3 == 0) continue;

                                    MisComprobantesDA.Compras_Detail det = new MisComprobantesDA.Compras_Detail();
                                    det.Ins_Upd = 0;
                                    det.CreadoPor = 1;
                                    det.Creadoel = DateTime.Now;
                                    det.ModificadoPor = 1;
                                    det.ModificadoEl = DateTime.Now;
                                    // Links the line to the header just inserted in this same
                                    // transaction.
                                    det.Id_Compras_Header = holdCompras_Header_Ins_Upd;
                                    det.Tipo = "Cuenta";
                                    // The chosen account's Generadorid fills Codigo, Id_Prod_Serv
                                    // and Id_Cuenta alike.
                                    det.Codigo = cuentaSeleccionada.Generadorid.ToString();
                                    det.Id_Prod_Serv = cuentaSeleccionada.Generadorid;
                                    det.Id_Cuenta = cuentaSeleccionada.Generadorid;
                                    det.Id_Unidad_Servivio = 2;
                                    // Each line is one unit priced at the net amount, so Precio
                                    // and SubTotal are equal.
                                    det.Precio = t.Item2;
                                    det.Cantidad = 1;
                                    det.SubTotal = t.Item2;
                                    det.IVA_Gral_orig = t.Item3;
                                    det.IVA_Perc_orig = 0;
                                    det.IIBB_Perc_orig = 0;
                                    det.IG_Perc_orig = 0;
                                    det.Id_A = 0;
                                    det.DepA = "";
                                    det.Id_B = 0;
                                    det.DepB = "";
                                    det.Id_C = 0;
                                    det.DepC = "";
                                    det.Id_D = 0;
                                    det.DepD = "";
                                    det.Id_Ubicacion = 0;
                                    det.DepE = "";
                                    det.Ubicacion_Show = "";
                                    det.Id_Deposito = 1;
                                    det.Deposito = "General";
                                    det.Observaciones = "";
                                    det.Ingreso_a_Stock = "Si";
                                    det.Id_RP_Certificado = 0;
                                    det.Fecha_Certificado = fechaImputacion;
                                    det.Carpeta = "";
                                    det.IIBB_Perc_BsAs_orig = 0;
                                    // A false result stops the import; lines already written are
                                    // dropped when the uncommitted transaction is disposed.
                                    bool holdDetail = MisComprobantesDA.Compras_Detail_Ins_Upd(conexion, transaccion, det);
                                    if (!holdDetail)
                                    {
                                        MessageBox.Show("No se pudo grabar el detalle de la compra (" + t.Item1 + ").", "Error al grabar");
                                        return;
                                    }
                                    seGraboDetalle = true;
                                }

                                if (!seGraboDetalle)
                                {
                                    MessageBox.Show("El comprobante no tiene importes para generar el detalle.", "Error al grabar");
                                    return;
                                }

                                // Generates the ledger and stock entry for the header id; it runs
                                // only after at least one detail line exists.
                                bool holdAsiento = MisComprobantesDA.Compras_Asiento_Comprob_Stock_Ins_Upd(
                                                        conexion,
                                                        transaccion,
                                                        holdCompras_Header_Ins_Upd
                                                    );
                                if(!holdAsiento)
                                {
                                    // This failure rolls back explicitly before the message, while
                                    // earlier failures rely on the disposal of the transaction.
                                    transaccion.Rollback();
                                    MessageBox.Show("No se pudo generar el asiento/comprobante de stock.", "Error al grabar");
                                    return;
                                }

                                // Commit is the only point where the header, details and entry
                                // become permanent together.
                                transaccion.Commit();
                                MessageBox.Show("Grabacion Exitosa", "¡Atención!");
                            }
                            catch (Exception ex)
                            {
                                // The inner try stops a failing rollback from replacing the
                                // original error message.
                                try { transaccion.Rollback(); } catch { }
                                MessageBox.Show(ex.Message, "Error al importar el comprobante");
                            }
                        }
                    }
                    break;
            }            
        }

        /// <summary>
        /// Shows the current detection result as indented JSON; with nothing processed yet the
        /// viewer shows the text "null".
        /// </summary>
        private void btRawJson_Click(object sender, EventArgs e)
        {
            MostrarObjetoJson(FcIdentificadoIA);
        }

        /// <summary>
        /// Builds a throwaway modal window with a read-only-style text box, since the result only
        /// needs to be looked at, and disposes the window and its font after it closes.
        /// </summary>
        private void MostrarObjetoJson(object obj)
        {
            try
            {
                // Serialization runs inside the try, so an object that cannot be serialized shows
                // its error instead of opening the window.
                string json = JsonConvert.SerializeObject(obj, Formatting.Indented);
                Form frm = new Form();
                frm.Text = "Visualizador JSON";
                frm.Width = 900;
                frm.Height = 700;

                TextBox txt = new TextBox();
                txt.Multiline = true;
                txt.ScrollBars = ScrollBars.Both;
                txt.WordWrap = false;
                txt.Dock = DockStyle.Fill;
                txt.Font = new Font("Consolas", 10);
                txt.Text = json;

                frm.Controls.Add(txt);
                // ShowDialog blocks until the window closes, so the two disposals run only after
                // the user is done.
                frm.ShowDialog();
                frm.Dispose();
                txt.Font.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Every attempted change to the point of sale reformats both number boxes from the
        /// detected values; the flag in ActualizarNumeroCompleto stops the nested event that its
        /// own write raises.
        /// </summary>
        private void txPuntoVenta_EditValueChanging(object sender, ChangingEventArgs e)
        {
            ActualizarNumeroCompleto();
        }
    }
}
