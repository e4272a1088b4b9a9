/*
 * Shows a read-only, searchable DevExpress grid of records chosen by the "Entidad" setting, and
 * passes the picked row's key back through the Registro settings store before ending the
 * application. Form1_Load reads its inputs from the "Sistema_Contable"/"Busqueda" settings and
 * fills the grid. The data comes either from local data-access classes or from JSON HTTP services,
 * which are called by logging in for a token and then querying. Enter (via ProcessCmdKey), the
 * accept button and the two comprasafip grid-click actions all end by writing settings and calling
 * Application.Exit. The fields entidad, pEmpresaSeleccionada, bdContable, Carpeta and the CUIT
 * fields are set during load and read by later handlers, so those handlers depend on load having
 * run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using Busqueda_Avanzada.Entities;
using System.Diagnostics;
using System.IO;

namespace Busqueda_Avanzada
{
    public partial class Form1 : Form
    {
        #region  Variables globales y estaticas

        /// <summary>
        /// Entity name read at load. Every switch lowercases it before matching, and the S4 folder
        /// paths replace it with "CarpetasS4" so that Seleccionar later takes its "carpetass4"
        /// branch.
        /// </summary>
        private string entidad;
        /// <summary>
        /// Importer/exporter CUIT, assigned only in the "despachos" load branch. CargarDespachosWeb
        /// queries only when it differs from string.Empty, and it is also echoed in the not-found
        /// message.
        /// </summary>
        private string CuitImpoExpo;
        /// <summary>
        /// Customs broker CUIT passed to INFO_DESPACHOSDA.cargarDespachantes to build the list of
        /// broker CUITs for the web query.
        /// </summary>
        private string CuitDespachante = string.Empty;

        /// <summary>
        /// Copy of the CuitImpoExpo setting as read at load, taken before the setting is cleared.
        /// </summary>
        private string pCuitImpoExpoSelect = string.Empty;

        /// <summary>
        /// Folder filter for the despacho lists. It is set at load only when the setting is
        /// non-empty. simpleButton1_Click_1 sets it to null so that a reload lists despachos of any
        /// folder.
        /// </summary>
        private string Carpeta;

        /// <summary>
        /// Company id kept as text. Several handlers pass it to Convert.ToInt16, so it must hold a
        /// number within Int16 range before they run; only some paths check it with isValidNumeric
        /// first.
        /// </summary>
        private string pEmpresaSeleccionada;

        /// <summary>
        /// Database name handed to data-access calls. CargarDatosAccesoWeb, CargarComprasAFIP and
        /// CargarDespachosWeb each put "AlphaContable" here when it is empty, so whichever runs
        /// first fixes the value for the rest of the session.
        /// </summary>
        private string bdContable = string.Empty;
        /// <summary>
        /// Read-only view of bdContable for code outside the form.
        /// </summary>
        public string BdContable
        {
            get { return bdContable; }
        }

        #endregion

        public Form1()
        {
            InitializeComponent();
        }

        #region Carga Inicial

        /// <summary>
        /// Reads every input setting into locals, clears the one-run settings, sets grid options
        /// and then loads data by entity. All later handlers rely on the fields assigned here.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // When the entity setting comes back null the form closes at once, before any other
            // setting is read or cleared.
            entidad = Registro.GetSetting("Sistema_Contable", "Busqueda", "Entidad", "");

            if (entidad == null)
            {
                Close();
                return;
            }

            // A null value turns the auto-filter row on, "True" turns it on and any other text
            // turns it off. chkAutoFiltros_CheckedChanged writes bool.ToString(), which is "True"
            // or "False", so a saved choice round-trips.
            string xAutoFiltros = Registro.GetSetting("Sistema_Contable", "Busqueda", "Autofiltro", "");
            if (xAutoFiltros == null)
            {
                chkAutoFiltros.Checked = true;
            }
            else
            {
                if (xAutoFiltros == "True")
                {
                    chkAutoFiltros.Checked = true;
                }
                else
                {
                    chkAutoFiltros.Checked = false;
                }
            }

            // All inputs are copied into locals before the clearing step below, so clearing the
            // settings does not affect this run.
            string xKey = Registro.GetSetting("Sistema_Contable", "Busqueda", "Key", "");
            string xCarpeta = Registro.GetSetting("Sistema_Contable", "Busqueda", "Carpeta", "");

            string xEmpresa = Registro.GetSetting("Sistema_Contable", "Busqueda", "Empresa", "");
            string xCuitDespachante = Registro.GetSetting("Sistema_Contable", "Busqueda", "CuitDespachante", "");
            string xCuitImpoExpo = Registro.GetSetting("Sistema_Contable", "Busqueda", "CuitImpoExpo", "");
            string xBdContable = Registro.GetSetting("Sistema_Contable", "Busqueda", "InitialCatalog", "");

            // With Debug at "0" (the default), Key, Carpeta, CuitDespachante, CuitImpoExpo and
            // InitialCatalog are blanked after being read. A Key found by the caller therefore
            // comes from this run, and stale inputs are not reused. Entidad, Empresa and
            // Autofiltro are left as they are. Any other Debug value keeps the inputs in place for
            // repeated runs.
            string xDebug = Registro.GetSetting("Sistema_Contable", "Busqueda", "Debug", "0");
            if (xDebug == "0")
            {
                Registro.SaveSetting("Sistema_Contable", "Busqueda", "Key", "");
                Registro.SaveSetting("Sistema_Contable", "Busqueda", "Carpeta", "");

                Registro.SaveSetting("Sistema_Contable", "Busqueda", "CuitDespachante", "");
                Registro.SaveSetting("Sistema_Contable", "Busqueda", "CuitImpoExpo", "");

                Registro.SaveSetting("Sistema_Contable", "Busqueda", "InitialCatalog", "");
            }

            // Shows the find panel permanently and makes the view non-editable. The auto-filter
            // row follows the checkbox restored above.
            gridView1.OptionsView.ShowAutoFilterRow = chkAutoFiltros.Checked;
            gridView1.OptionsFind.FindMode = FindMode.Always;
            gridView1.ActiveFilterEnabled = true;
            gridView1.OptionsBehavior.Editable = false;

            // The reload button and the count box start hidden; only the web despachos branch
            // shows them, since CargarDespachosWeb reads its row count from cantidad.
            simpleButton1.Visible = false;
            cantidad.Visible = false;

            pCuitImpoExpoSelect = xCuitImpoExpo;

            gridView1.OptionsView.ShowIndicator = false;
            gridView1.OptionsView.ShowColumnHeaders = true;
            gridView1.OptionsView.EnableAppearanceEvenRow = true;
            gridView1.OptionsView.EnableAppearanceOddRow = true;

            pEmpresaSeleccionada = xEmpresa;
            lblEntidad.Text = entidad;

            // Dispatches on the lowercased entity. An unrecognised name reaches default and leaves
            // the grid unbound.
            switch (entidad.ToString().ToLower())
            {
                case "clientes":
                    // A null list means the load failed, so the form closes. Otherwise Generadorid
                    // is hidden, but it stays in the data because Seleccionar's default branch
                    // reads it as the key.
                    var dt = Busqueda_Avanzada.AgentesBusquedaDA.selectAll(2);
                    if (dt == null)
                    {
                        MessageBox.Show("Error cargando Agentes");
                        Close();
                    }
                    else
                    {
                        gridControl1.DataSource = dt;
                        gridView1.GridControl = gridControl1;
                        gridView1.Columns["Generadorid"].Visible = false;
                    }
                    break;

                // Both AFIP variants show the local purchases table. The web variant first
                // downloads and stores new vouchers through the remote service, then reads the
                // same table.
                case "comprasafip":
                    sbDescargarCarpetas.Visible = false;
                    CargarComprasAFIP(1, false);
                    break;
                case "comprasafipweb":
                    sbDescargarCarpetas.Visible = false;
                    // Llamanos a la Afip y traemos los datos de la Web
                    CargarComprasAFIP(1, true);
                    break;

                case "proveedores":
                    var dt1 = AgentesBusquedaDA.selectAll(5);
                    if (dt1 == null)
                    {
                        MessageBox.Show("Error cargando Agentes");
                        Close();
                    }
                    else
                    {
                        gridControl1.DataSource = dt1;
                        gridView1.GridControl = gridControl1;
                        gridView1.Columns["Generadorid"].Visible = false;
                    }
                    break;

                // Runs only when the company setting is numeric. bdContable is taken from
                // InitialCatalog before CargarDatosAccesoWeb is called, because that method falls
                // back to "AlphaContable" when bdContable is still empty.
                case "despachos":
                    {
                        if (Alpha.Util.Validation.isValidNumeric(xEmpresa))
                        {
                            if (xCarpeta != string.Empty)
                            {
                                Carpeta = xCarpeta;
                            }

                            CuitDespachante = xCuitDespachante;
                            CuitImpoExpo = xCuitImpoExpo;

                            bdContable = xBdContable;

                            DatosAccesoWeb datosAcceso11 = CargarDatosAccesoWeb(Convert.ToInt16(xEmpresa));

                            // A UsaAlphaDespachos value of 1 selects the web despacho list with
                            // its reload button and count box. Any other value selects the local
                            // table, where the folder is applied as a grid filter instead.
                            if (datosAcceso11.UsaAlphaDespachos == 1)
                            {
                                CargarDespachosWeb();
                                simpleButton1.Visible = true;
                                cantidad.Visible = true;
                            }
                            else
                            {
                                sbDescargarCarpetas.Visible = false;
                                simpleButton1.Visible = false;
                                cantidad.Visible = false;
                                // Cargar Carpetas Tradicional
                                CargarDespachosTradicional(xCarpeta, 1);
                            }
                        }
                    }
                    break;
                case "despacho_liquidaciones":
                    // The liquidations are looked up by the Key setting read before it was
                    // cleared. Seleccionar returns an empty Key for this entity, and the accept
                    // button is hidden.
                    List<Despacho_Liquidaciones> dtDespacho_Liquidaciones = Despacho_LiquidacionesDA.selectAll(xKey);
                    if (dtDespacho_Liquidaciones == null)
                    {
                        MessageBox.Show("Error cargando Despacho Liquidaciones");
                        Close();
                    }
                    else
                    {
                        gridControl1.DataSource = dtDespacho_Liquidaciones;
                        gridView1.GridControl = gridControl1;
                        gridView1.Columns["NRO_LINEA"].Visible = false;
                        gridView1.Columns["LTAXABR"].Caption = "CONCEPTO";
                        gridView1.Columns["TIPO_OBLIGACION"].Caption = "OBLIGACION";
                        gridView1.Columns["MONTO_CONCEPTO"].Caption = "IMPORTE";
                        gridView1.Columns["MOTIVO_GARANTIA"].Visible = false;
                        gridView1.Columns["FECHA_VENCIMIENTO_MOTIVO"].Visible = false;
                        gridView1.Columns["IDN_DESPACHO"].Caption = "DESPACHO";
                        gridView1.OptionsView.ShowAutoFilterRow = false;
                        chkAutoFiltros.Visible = true;
                        cmdAceptar.Visible = false;
                    }
                    break;

                case "importclientess4":
                    {
                        if (Alpha.Util.Validation.isValidNumeric(xEmpresa))
                        {
                            DatosAccesoWeb datosAccesoWeb = CargarDatosAccesoWeb(Convert.ToInt16(xEmpresa));

                            // Client import only runs when the company has a non-null, non-empty
                            // EmpresaId. It writes clients locally and leaves the grid unbound.
                            if (datosAccesoWeb.EmpresaId != string.Empty && datosAccesoWeb.EmpresaId != null)
                            {
                                CargaClientesS4(datosAccesoWeb);
                            }
                        }
                    }
                    break;

                case "carpetas":
                case "carpetass4":
                    {
                        if (Alpha.Util.Validation.isValidNumeric(xEmpresa))
                        {
                            DateTime? fechaDesde = default(DateTime?);

                            DatosAccesoWeb datosAcceso10 = CargarDatosAccesoWeb(Convert.ToInt16(xEmpresa));

                            // With remote access data the entity is renamed so that selection
                            // follows the S4 path. Without it, local folders are listed and the
                            // importer CUIT becomes 0 when the setting is not numeric.
                            if (datosAcceso10.EmpresaId != string.Empty && datosAcceso10.EmpresaId != null)
                            {
                                entidad = "CarpetasS4";
                                sbDescargarCarpetas.Visible = true;
                                CargarCarpetasS4(datosAcceso10, false);
                            }
                            else
                            {
                                int cuitImporIExpo = 0;

                                if (Alpha.Util.Validation.isValidNumeric(xCuitImpoExpo))
                                {
                                    cuitImporIExpo = Convert.ToInt32(xCuitImpoExpo);
                                }

                                System.Data.DataTable dtCarpetas = new System.Data.DataTable();
                                dtCarpetas = DatosPersonalizadosDA.getCarpetas(Convert.ToInt16(xEmpresa), cuitImporIExpo, null);
                                LlenarDatosCarpeta(dtCarpetas);
                            }
                        }

                        break;
                    }

                case "cuentas":
                    {
                        if (Alpha.Util.Validation.isValidNumeric(xEmpresa))
                        {
                            int empresa = Convert.ToInt16(xEmpresa);

                            // Loads the account tree for the company. The key later read from this
                            // grid is Generadorid.
                            List<Cuentas> listCuentas = CuentasDA.Cuentas_Buscador_Arbol(empresa, 0);

                            if (listCuentas == null)
                            {
                                MessageBox.Show("Error cargando Despacho Liquidaciones");
                                Close();
                            }
                            else
                            {
                                LlenarDatosCuentas(listCuentas);
                            }
                        }
                        break;
                    }

                default:
                    break;
            }

            // Applied once more after every branch has bound its data, so each entity ends with a
            // non-editable, read-only view.
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsBehavior.ReadOnly = true;
        }

        /// <summary>
        /// Binds the account list and hides Generadorid, which remains the value Seleccionar reads
        /// for "cuentas".
        /// </summary>
        private void LlenarDatosCuentas(List<Cuentas> listCuentas)
        {
            gridControl1.DataSource = listCuentas;
            gridView1.GridControl = gridControl1;
            gridControl1.Refresh();
            gridView1.Columns["Generadorid"].Visible = false;
        }

        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
        }

        /// <summary>
        /// Binds the local folders table and renames or hides columns by name, so the table
        /// returned by getCarpetas must contain every column named here. Carpeta stays visible
        /// because Seleccionar reads the key from it.
        /// </summary>
        private void LlenarDatosCarpeta(System.Data.DataTable dt)
        {
            gridControl1.DataSource = dt;
            gridView1.GridControl = gridControl1;
            gridControl1.Refresh();
            gridView1.Columns["Cuit"].Visible = false;
            gridView1.Columns["Id_Agente"].Visible = false;
            gridView1.Columns["t_Proformas"].Visible = false;
            gridView1.Columns["FacturacionManual"].Visible = false;
            gridView1.Columns["CuitEmpresa"].Visible = false;
            gridView1.Columns["Estado"].Visible = false;
            gridView1.Columns["SoloCarpetas"].Visible = false;
            gridView1.Columns["t_Anticipos"].Caption = "Total Anticipos";
            gridView1.Columns["t_Compras"].Caption = "Total Compras";
            gridView1.Columns["t_Rendiciones"].Caption = "Total Rendiciones";
            gridView1.Columns["t_Facturas"].Caption = "Total Facturas";
            gridView1.Columns["NombreAgente"].MinWidth = 150;
        }

        #endregion

        /// <summary>
        /// Saves the choice as "True" or "False", the exact text Form1_Load tests for on the next
        /// start.
        /// </summary>
        private void chkAutoFiltros_CheckedChanged(object sender, EventArgs e)
        {
            Registro.SaveSetting("Sistema_Contable", "Busqueda", "Autofiltro", chkAutoFiltros.Checked.ToString());
            gridView1.OptionsView.ShowAutoFilterRow = chkAutoFiltros.Checked;
        }

        /// <summary>
        /// Has the same effect as pressing Enter: the focused row's key is saved and the
        /// application exits.
        /// </summary>
        private void cmdAceptar_Click(object sender, EventArgs e)
        {
            if (gridView1.FocusedRowHandle.ToString() == "0")
            {
            }
            Seleccionar();
        }

        /// <summary>
        /// Picks the key column by entity, saves it under "Key" and ends the application; the
        /// caller reads the result from the settings store. When the grid has no rows, Key stays
        /// "0" and is still saved.
        /// </summary>
        private void Seleccionar()
        {
            // The filter row holds filter text, not a row: nothing is picked while it has focus.
            if (gridView1.FocusedRowHandle == DevExpress.XtraGrid.GridControl.AutoFilterRowHandle) return;
            var Key = "0";
            if (gridView1.RowCount != 0)
                switch (entidad.ToString().ToLower())
                {
                    case "despachosAnt":
                        Key = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["DESPACHO"]).ToString();
                        break;
                    // Liquidations return an empty key, because this entity opens as a plain list
                    // with its accept button hidden.
                    case "despacho_liquidaciones":
                        Key = "";
                        break;
                    case "cuentas":
                        Key = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["Generadorid"]).ToString();
                        break;
                    case "carpetass4":
                    case "carpetas":
                        Key = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["Carpeta"]).ToString();
                        break;
                    // The web despacho list exposes NroDespacho, while the traditional table
                    // exposes DESPACHO. Only the web case downloads the despacho details before
                    // saving. Errors are written to debug output and rethrown, so Key is not saved
                    // and exit is not reached.
                    case "despachos":
                        {
                            try
                            {
                                if (gridView1.Columns["NroDespacho"] != null)
                                {
                                    Key = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["NroDespacho"]).ToString();
                                    bajarInformacionaProcesoXML(Key);
                                }
                                else
                                {
                                    Key = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["DESPACHO"]).ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Debug.WriteLine(ex.Message);
                                throw;
                            }
                        }
                        break;

                    // Clients, suppliers and the AFIP purchase lists fall through here and use
                    // Generadorid.
                    default:
                        Key = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["Generadorid"]).ToString();
                        break;
                }

            if (Key != null)
            {
                Registro.SaveSetting("Sistema_Contable", "Busqueda", "Key", Key);

                if (entidad.ToString().ToLower() == "carpetass4")
                {
                    // Lists the S4 folders again with InsertarLocal set, which creates local
                    // copies of folders modified recently before the application exits.
                    DatosAccesoWeb datosAcceso11 = CargarDatosAccesoWeb(Convert.ToInt16(pEmpresaSeleccionada));
                    CargarCarpetasS4(datosAcceso11, true);

                    DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;
                    if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (datosAcceso11.EmpresaId != string.Empty && datosAcceso11.EmpresaId != null)
                        {
                            string xToken = ObtenerTokenApiSintia(datosAcceso11);
                            var resultado = EnviaCarpetaFacturada(datosAcceso11.EmpresaId, Key, xToken);

                            MessageBox.Show("Resultado=" + resultado.ToString());
                        }
                    }
                }
                else
                {
                    // Every branch ends at Application.Exit; after it the caller reads Key from
                    // the settings.
                    System.Windows.Forms.Application.Exit();
                }
            }

            System.Windows.Forms.Application.Exit();
        }

        #region Otros Eventos

        private void label1_Click(object sender, EventArgs e)
        {
        }

        private void Form1_Activated(object sender, EventArgs e)
        {
        }

        private void gridView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // (char)13 is carriage return, the character the Enter key produces in KeyPress.
            if (e.KeyChar == (char)13)
            {
                Seleccionar();
            }
        }

        private void gridControl1_Enter(object sender, EventArgs e)
        {
        }

        private void gridControl1_ProcessGridKey(object sender, KeyEventArgs e)
        {
        }

        #endregion

        #region Detectar las teclas Enter y Escape

        /// <summary>
        /// Return is caught at form level whatever control has focus, including the find panel and
        /// the filter row. Enter in the find panel therefore also selects and ends the application;
        /// in the filter row Seleccionar picks nothing. The key is still passed to base afterwards.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (keyData == (Keys.Return))
            {
                Seleccionar();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void gridView1_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
        }

        /// <summary>
        /// Colours whole rows by the display text of Estado ("0" Ivory, "1" LightBlue), only for
        /// the entity name "carpetasxxx". All other entities keep the default row style.
        /// </summary>
        private void gridView1_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = this.gridControl1.MainView as DevExpress.XtraGrid.Views.Base.ColumnView;
            DevExpress.XtraGrid.Views.Grid.GridView view1 = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            string xvalor;

            switch (entidad.ToString().ToLower())
            {
                case "carpetasxxx":
                    xvalor = view1.GetRowCellDisplayText(e.RowHandle, view1.Columns["Estado"]);
                    if (xvalor == "0")
                        e.Appearance.BackColor = Color.Ivory;

                    if (xvalor == "1")
                        e.Appearance.BackColor = Color.LightBlue;
                    break;
            }
        }

        #endregion

        private void simpleButton1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Posts the login JSON and returns the raw response body as the token, without parsing it.
        /// GetCaratulaByNroDespacho places that whole body after "Bearer ".
        /// </summary>
        private string ObtenerTokenApiPostMaria(paramsLoginPM p_Login)
        {
            string URI = "https://api.servicio-pm.example/api/login";
            // Properties are serialized with their declared casing ("usuario", "Password"),
            // because no contract resolver is set for serialization. Indented formatting only adds
            // whitespace.
            string myParameters = JsonConvert.SerializeObject(p_Login, Newtonsoft.Json.Formatting.Indented);

            string responseString;
            // UploadData throws WebException for a non-success status or a network failure.
            // Nothing is caught here, so the error reaches CompletarDespachoApiPostMaria's caller.
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Hago el Request
                var byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
                responseString = Encoding.UTF8.GetString(byteResult);
            }

            string rtoken = responseString;
            return rtoken;
        }

        /// <summary>
        /// Logs in to the ADV service and returns only AccessToken from the camel-case JSON reply.
        /// Proyecto is not set by the only caller, so it is serialized as null.
        /// </summary>
        private string ObtenerTokenApiADV(paramsLogin p_Login)
        {
            string URI = " https://apiadv.sintia.com.ar/Account/validlogin";
            string myParameters = JsonConvert.SerializeObject(p_Login, Newtonsoft.Json.Formatting.Indented);

            string responseString;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";

                // Hago el Request
                var byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
                responseString = Encoding.UTF8.GetString(byteResult);
            }

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            var resultado = JsonConvert.DeserializeObject<Rtalogin>(responseString, serializerSettings);
            string rtoken = resultado.AccessToken;
            return rtoken;
        }

        /// <summary>
        /// Request body for the svmc query: the CUIT to look up and its verifier code.
        /// </summary>
        public class paramsConsultaSVMC
        {
            public string CuitConsulta { get; set; }
            public string CodigoVerificador { get; set; }
        }

        /// <summary>
        /// Reply shape of the login endpoints. Callers use AccessToken only.
        /// </summary>
        public class Rtalogin
        {
            public string RefreshToken { get; set; }
            public string AccessToken { get; set; }
        }

        /// <summary>
        /// Posts a CUIT and verifier code and returns the list of vouchers in the reply, or null
        /// when the body is JSON null. Every failure is shown in a message box and rethrown, so the
        /// caller never receives a partial result.
        /// </summary>
        List<Busqueda_Avanzada.Entities.AfipScrapComprobante> ConsultaConstacia_svmc(string cuitConsulta, string codigoVerificador, string Token, string IdUsuario)
        {
            paramsConsultaSVMC p_svmc = new paramsConsultaSVMC()
            {
                CuitConsulta = cuitConsulta,
                CodigoVerificador = codigoVerificador
            };

            List<AfipScrapComprobante> ListComprasPrves = null;
            try
            {
                string URI = "https://apiadv.sintia.com.ar/ConsultaConstacia/svmc";
                string myParameters = JsonConvert.SerializeObject(p_svmc, Newtonsoft.Json.Formatting.Indented);

                byte[] byteResult;
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    // This service takes the token and the user id joined by a colon, unlike the
                    // other calls, which send the token alone.
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token + ":" + IdUsuario;

                    // Hago el Request
                    byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
                }

                string responseString = Encoding.UTF8.GetString(byteResult);

                JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
                serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
                ListComprasPrves = JsonConvert.DeserializeObject<List<AfipScrapComprobante>>(responseString, serializerSettings);
            }
            catch (WebException exception)
            {
                // Response is null when no HTTP reply arrived, such as a DNS or connection
                // failure. Then only the rethrow happens, with no message box.
                if (exception.Response != null)
                {
                    using (var reader = new StreamReader(exception.Response.GetResponseStream()))
                    {
                        var responseText = reader.ReadToEnd();
                        System.Windows.Forms.MessageBox.Show("Error HTTP: " + responseText);
                    }
                }

                throw;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error general: " + ex.Message);

                throw;
            }

            return ListComprasPrves;
        }

        /// <summary>
        /// Same request pattern as ConsultaConstacia_svmc, but it sends only idPersona and
        /// deserializes a single RtaConsultaConstancia.
        /// </summary>
        Busqueda_Avanzada.Entities.RtaConsultaConstancia ConsultaConstacia_getDatosADV(string cuitConsulta, string Token, string IdUsuario)
        {
            ParamConsultaConstancia p_svmc = new ParamConsultaConstancia()
            {
                idPersona = cuitConsulta
            };

            Busqueda_Avanzada.Entities.RtaConsultaConstancia ListComprasPrves = null;
            try
            {
                string URI = "https://apiadv.sintia.com.ar/ConsultaConstacia/getDatosADV";
                string myParameters = JsonConvert.SerializeObject(p_svmc, Newtonsoft.Json.Formatting.Indented);

                byte[] byteResult;
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token + ":" + IdUsuario;

                    // Hago el Request
                    byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
                }

                string responseString = Encoding.UTF8.GetString(byteResult);

                JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
                serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
                ListComprasPrves = JsonConvert.DeserializeObject<Busqueda_Avanzada.Entities.RtaConsultaConstancia>(responseString, serializerSettings);
            }
            catch (WebException exception)
            {
                if (exception.Response != null)
                {
                    using (var reader = new StreamReader(exception.Response.GetResponseStream()))
                    {
                        var responseText = reader.ReadToEnd();
                        System.Windows.Forms.MessageBox.Show("Error HTTP: " + responseText);
                    }
                }

                throw;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error general: " + ex.Message);

                throw;
            }

            return ListComprasPrves;
        }

        /// <summary>
        /// Returns string.Empty when the selected company has no remote EmpresaId; otherwise it
        /// logs in with that company's stored credentials. pEmpresaSeleccionada must convert to
        /// Int16.
        /// </summary>
        public string ObtenerTokenApi()
        {
            string rtoken = string.Empty;
            DatosAccesoWeb datosAccesoWeb = CargarDatosAccesoWeb(Convert.ToInt16(pEmpresaSeleccionada));
            if (datosAccesoWeb.EmpresaId != string.Empty && datosAccesoWeb.EmpresaId != null)
            {
                rtoken = ObtenerTokenApiSintia(datosAccesoWeb);
            }
            return rtoken;
        }

        /// <summary>
        /// Logs in with the user, password and project from the stored access data and returns
        /// AccessToken. CargarCarpetasS4 (when its cached token is old), CargarCarpetasS4Old,
        /// CargaClientesS4, ObtenerTokenApi and Seleccionar's S4 path all use it.
        /// </summary>
        private string ObtenerTokenApiSintia(DatosAccesoWeb datosAccesoWeb)
        {
            paramsLogin p_Login = new paramsLogin()
            {
                UserName = datosAccesoWeb.UserName,
                Password = datosAccesoWeb.Password,
                Proyecto = datosAccesoWeb.Proyecto
            };

            string myParameters = JsonConvert.SerializeObject(p_Login, Newtonsoft.Json.Formatting.Indented);
            string URI = "https://api.sintia.com.ar/mongo/api/Account/Login";

            // Hago el Request
            byte[] byteResult;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
            }

            string responseString;
            // Deserializo la Respuesta
            responseString = Encoding.UTF8.GetString(byteResult);

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            var resultado = JsonConvert.DeserializeObject<Rtalogin>(responseString, serializerSettings);
            string rtoken = resultado.AccessToken;

            return rtoken;
        }

        /// <summary>
        /// Reads the last response from a non-public WebClient field through reflection. When that
        /// field is absent or does not hold an HttpWebResponse, it returns 0 and a null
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
            return default(int);
        }

        /// <summary>
        /// Request body that marks a folder as invoiced. Facturada is always sent as true by
        /// EnviaCarpetaFacturada.
        /// </summary>
        public class paramsEnvioCaratulaFacturada
        {
            public string EmpresaId { get; set; }
            public string Carpeta { get; set; }
            public bool Facturada { get; set; }
        }

        /// <summary>
        /// Element type of the list returned by the invoiced-folder endpoint.
        /// </summary>
        public class ResultadoEnvioCaratulaFacturada
        {
            public string Code { get; set; }
        }

        /// <summary>
        /// Marks the folder as invoiced for the company and returns the HTTP status code obtained
        /// through GetStatusCode, not anything from the body. A failed request throws from
        /// UploadData instead of returning.
        /// </summary>
        private int EnviaCarpetaFacturada(string CuitEmpresa, string CarpetaEnviada, string Token)
        {
            paramsEnvioCaratulaFacturada p_carpeta = new paramsEnvioCaratulaFacturada()
            {
                EmpresaId = CuitEmpresa,
                Carpeta = CarpetaEnviada,
                Facturada = true
            };
            string myParameters = JsonConvert.SerializeObject(p_carpeta, Newtonsoft.Json.Formatting.Indented);

            string URI = " https://api.sintia.com.ar/mongo/api/CaratulasSintia/SetCaratulaFacturadaContable";

            // Hago el Request
            int StatusCode;
            string StatusDescription;
            byte[] byteResult;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;
                byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));

                // Must run inside the using block, while the client still holds the response from
                // UploadData.
                StatusCode = GetStatusCode(client, out StatusDescription);
            }

            string responseString;
            // Deserializo la Respuesta
            responseString = Encoding.UTF8.GetString(byteResult);

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            var resultado = JsonConvert.DeserializeObject<List<ResultadoEnvioCaratulaFacturada>>(responseString, serializerSettings);

            return StatusCode;
        }

        /// <summary>
        /// Requests the importer list with the bearer token and deserializes it as folder search
        /// results.
        /// </summary>
        private List<ResultadoBusquedaCaratula> NOBusquedaClientesApiSintiaNO(string CuitEmpresa, string Token)
        {
            string URI = "https://api.sintia.com.ar/mongo/api/DespachanteImportador/GetImportadores";

            string myParameters = "";

            // Hago el Request
            byte[] byteResult;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;

                byteResult = client.UploadData(URI, "GET", Encoding.UTF8.GetBytes(myParameters));
            }

            string responseString;
            // Deserializo la Respuesta
            responseString = Encoding.UTF8.GetString(byteResult);

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            List<ResultadoBusquedaCaratula> resultado = JsonConvert.DeserializeObject<List<ResultadoBusquedaCaratula>>(responseString, serializerSettings);

            return resultado;
        }

        /// <summary>
        /// Posts one billing document to a folder. It returns true whenever UploadData did not
        /// throw; the response text is read but not examined.
        /// </summary>
        private bool AgregarDocumentoFacturacion(string CuitEmpresa, string Token, AgregarDocumentoFacturacionModel Documento)
        {
            string myParameters = JsonConvert.SerializeObject(Documento, Newtonsoft.Json.Formatting.Indented);

            string URI = "https://api.sintia.com.ar/mongo/api/CaratulasSintia/AgregarDocumentoFacturacion";

            // Hago el Request
            byte[] byteResult;
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;
                byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
            }

            string responseString;
            responseString = Encoding.UTF8.GetString(byteResult);

            return true;
        }

        /// <summary>
        /// Fetches a carátula by despacho number. Every error is written to the console and
        /// swallowed, so null means a failure or an empty result, and callers must test for it.
        /// </summary>
        private DTO_Caratula GetCaratulaByNroDespacho(string NroDespacho, string token)
        {
            DTO_Caratula dtoCaratula = null;
            string strURI = $"https://api.servicio-pm.example/api/caratulas/GetCaratulaByNroDespacho?NroDespacho={NroDespacho}";

            HttpWebRequest request;
            try
            {
                // Crear la solicitud HTTP
                request = (HttpWebRequest)WebRequest.Create(strURI);
                request.Method = "GET";

                // Añadir headers a la solicitud
                request.Headers["Authorization"] = "Bearer " + token; // Añadiendo el token de autorización

                // Obtener la respuesta del servidor
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        string result = reader.ReadToEnd();
                        Console.WriteLine("Respuesta del API: " + result);

                        JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
                        serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
                        DTO_Caratula DtoCaratula = Newtonsoft.Json.JsonConvert.DeserializeObject<DTO_Caratula>(result, serializerSettings);
                        dtoCaratula = DtoCaratula;
                    }
                }
            }
            catch (WebException webEx)
            {
                if (webEx.Response != null)
                {
                    using (HttpWebResponse errorResponse = (HttpWebResponse)webEx.Response)
                    {
                        Console.WriteLine($"Error HTTP: {errorResponse.StatusCode}");
                        using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream()))
                        {
                            string errorText = reader.ReadToEnd();
                            Console.WriteLine($"Detalles del error: {errorText}");
                        }
                    }
                }
                else
                {
                    Console.WriteLine($"Error: {webEx.Message}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ocurrió un error inesperado: {ex.Message}");
            }

            return dtoCaratula;
        }

        /// <summary>
        /// Searches the company's folders created from the fixed FechaCreacionDesde date, with an
        /// empty CuitImportador. On a 401 it clears the cached TokenS4 and DateToken for that CUIT
        /// and rethrows. The next CargarCarpetasS4 then sees no date, keeps Vencido at 1500 and
        /// logs in again.
        /// </summary>
        private List<ResultadoBusquedaCaratula> BusquedaCaratulaApiSintia4(string CuitEmpresa, string Token)
        {
            string UltimaSincronizacion = "";

            paramsBusquedaCaratula p_busqueda = new paramsBusquedaCaratula()
            {
                EmpresaId = CuitEmpresa,
                FechaCreacionDesde = "01/05/2022",
                CuitImportador = UltimaSincronizacion
            };

            string myParameters = JsonConvert.SerializeObject(p_busqueda, Newtonsoft.Json.Formatting.Indented);
            string URI = "https://api.sintia.com.ar/mongo/api/CaratulasSintia/BusquedaCaratula";

            // Hago el Request
            var byteResult = new byte[0];
            using (WebClient client = new WebClient())
            {
                try
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;

                    byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
                }
                catch (WebException ex)
                {
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        var response = ex.Response as HttpWebResponse;
                        if (response != null)
                        {
                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                // The "ServicioS4_" + CuitEmpresa section is the one
                                // CargarCarpetasS4 reads, because it passes CuitEmpresaS4 as
                                // CuitEmpresa.
                                Registro.SaveSetting("Sistema_Contable", "ServicioS4_" + CuitEmpresa, "TokenS4", string.Empty);
                                Registro.SaveSetting("Sistema_Contable", "ServicioS4_" + CuitEmpresa, "DateToken", string.Empty);
                                Console.WriteLine("Error 401: No autorizado. Verifica tus credenciales.");
                            }
                            else
                            {
                                Console.WriteLine("Error HTTP: " + response.StatusCode);
                            }
                        }
                    }
                    else
                    {
                        Console.WriteLine(ex.Message);
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }
            }

            string responseString;
            // Deserializo la Respuesta
            responseString = Encoding.UTF8.GetString(byteResult);

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            List<ResultadoBusquedaCaratula> Carpetas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultadoBusquedaCaratula>>(responseString, serializerSettings);

            return Carpetas;
        }

        /// <summary>
        /// Same folder search without any error handling and with a later start date. It is called
        /// from CargarCarpetasS4Old.
        /// </summary>
        private List<ResultadoBusquedaCaratula> BusquedaCaratulaApiSintia(string CuitEmpresa, string Token)
        {
            string UltimaSincronizacion = "";

            paramsBusquedaCaratula p_busqueda = new paramsBusquedaCaratula()
            {
                EmpresaId = CuitEmpresa,
                FechaCreacionDesde = "01/06/2024",
                CuitImportador = UltimaSincronizacion
            };

            string myParameters = JsonConvert.SerializeObject(p_busqueda, Newtonsoft.Json.Formatting.Indented);
            string URI = "https://api.sintia.com.ar/mongo/api/CaratulasSintia/BusquedaCaratula";

            // Hago el Request
            var byteResult = new byte[0];
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;
                byteResult = client.UploadData(URI, "POST", Encoding.UTF8.GetBytes(myParameters));
            }

            string responseString;
            // Deserializo la Respuesta
            responseString = Encoding.UTF8.GetString(byteResult);

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            List<ResultadoBusquedaCaratula> Carpetas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultadoBusquedaCaratula>>(responseString, serializerSettings);

            return Carpetas;
        }

        /// <summary>
        /// Shape of an importer in the GetImportadores reply. BusquedaClientesApiSintia keeps only
        /// CUIT, Nombre, Domicilio, CodigoPostal, Localidad and Telefono.
        /// </summary>
        public class ResultadoBusquedaClientes
        {
            public string Id { get; set; }
            public string Nombre { get; set; }
            public string CUIT { get; set; }
            public int NroClienteAlpha { get; set; }
            public string Domicilio { get; set; }
            public string Localidad { get; set; }
            public string CodigoPostal { get; set; }
            public string Email { get; set; }
            public string Telefono { get; set; }
            public DateTime? InicioActividad { get; set; }
            public string CodigoTipoResponsable { get; set; }
            public decimal? PorcentajeReduccionIva { get; set; }
            public decimal? PorcentajeReduccionIvaTemporal { get; set; }
            public decimal? PorcentajeReduccionGanancias { get; set; }
            public decimal? PorcentajeReduccionGananciasTemporal { get; set; }
            public DateTime? FechaVencimientoReduccionIva { get; set; }
            public DateTime? FechaVencimientoReduccionGanancias { get; set; }
            public bool? ConvenioMultilateral { get; set; }
            public string NumeroInscripcionIngresosBrutos { get; set; }
            public decimal? PorcentajeIngresosBrutos { get; set; }
            public List<string> DomiciliosEstampillado { get; set; }
            public string IvaInscriptoMaria { get; set; }
            public int CreadoPor { get; set; }
            public string NombreCreadoPor { get; set; }
            public DateTime CreadoEl { get; set; }
            public int ModificadoPor { get; set; }
            public string NombreModificadoPor { get; set; }
            public DateTime ModificadoEl { get; set; }
            public bool EsAeroNavegante { get; set; }
        }

        /// <summary>
        /// Login body for the api.sintia and ADV login calls.
        /// </summary>
        public class paramsLogin
        {
            public string UserName { get; set; }
            public string Password { get; set; }
            public string Proyecto { get; set; }
        }

        /// <summary>
        /// Login body for the PostMaria login; the lowercase "usuario" is sent with that exact
        /// casing.
        /// </summary>
        public class paramsLoginPM
        {
            public string usuario { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Folder search body. FechaCreacionDesde travels as a preformatted string rather than a
        /// DateTime.
        /// </summary>
        public class paramsBusquedaCaratula
        {
            public string EmpresaId { get; set; }
            public string CuitImportador { get; set; }
            public string FechaCreacionDesde { get; set; }
        }

        /// <summary>
        /// Body of a billing document attached to a folder by AgregarDocumentoFacturacion.
        /// </summary>
        public class AgregarDocumentoFacturacionModel
        {
            public string EmpresaId { get; set; }
            public string Carpeta { get; set; }
            public string Tipo { get; set; }
            public string Numero { get; set; }
            public DateTime? Fecha { get; set; }
            public string Referencia { get; set; }
            public decimal Total { get; set; }
        }

        #region Funciones de Busqueda

        /// <summary>
        /// Binds the company's remote folders and, when InsertarLocal is true, copies recent ones
        /// into the local database. The token is cached in the settings under "ServicioS4_" plus
        /// the company CUIT together with the time it was obtained.
        /// </summary>
        private void CargarCarpetasS4(DatosAccesoWeb datosAccesoWeb, bool InsertarLocal)
        {
            string rtokenSesion = Registro.GetSetting("Sistema_Contable", "ServicioS4_" + datosAccesoWeb.CuitEmpresaS4, "DateToken", "");
            string rtoken = Registro.GetSetting("Sistema_Contable", "ServicioS4_" + datosAccesoWeb.CuitEmpresaS4, "TokenS4", "");

            // Vencido holds the absolute age of the cached token in minutes. For example, a
            // DateToken written 30 minutes ago gives 30, so the cached token is reused. A missing
            // date leaves 1500, and an unparseable one leaves DateTime's default value, which is
            // centuries back; both lead to a fresh login.
            int Vencido = 1500;
            if (!string.IsNullOrEmpty(rtokenSesion))
            {
                bool esFecha = DateTime.TryParse(rtokenSesion, out DateTime DateSesion);
                TimeSpan diferencia = DateSesion - DateTime.Now;
                Vencido = (int)Math.Abs(diferencia.TotalMinutes);
            }

            if (!(Vencido < 1500))
            {
                rtoken = ObtenerTokenApiSintia(datosAccesoWeb);
                Registro.SaveSetting("Sistema_Contable", "ServicioS4_" + datosAccesoWeb.CuitEmpresaS4, "TokenS4", rtoken);
                // DateToken is written with DateTime.Now.ToString() and read back with
                // DateTime.TryParse, both in the current culture, so a culture change between runs
                // can make the date unreadable and force a new login.
                Registro.SaveSetting("Sistema_Contable", "ServicioS4_" + datosAccesoWeb.CuitEmpresaS4, "DateToken", DateTime.Now.ToString());
            }

            // Uses the cached or fresh token. A 401 inside the search clears the cache and the
            // exception propagates out of this method.
            List<ResultadoBusquedaCaratula> Carpetas = BusquedaCaratulaApiSintia4(datosAccesoWeb.CuitEmpresaS4, rtoken);
            if (Carpetas != null)
            {
                gridControl1.DataSource = Carpetas;
                gridView1.GridControl = gridControl1;
                gridControl1.Refresh();
                gridView1.Columns["Id"].Visible = false;
                gridView1.Columns["EmpresaId"].Visible = false;
                gridView1.Columns["TipoSubregimen"].Visible = false;
                gridView1.Columns["CodigoSubregimen"].Visible = false;
                gridView1.Columns["Vendedor"].Visible = false;

                // Only folders with a CuitImportador whose FechaModificacion falls inside the
                // window below are written. Each one produces two local writes, and the window
                // title shows the current folder.
                foreach (var carpeta in Carpetas)
                {
                    if (InsertarLocal)
                    {
                        if (carpeta.CuitImportador != null)
                        {
                            bool miFecha = DateTime.TryParse(carpeta.FechaModificacion.ToString(), out DateTime xfecha);
                            // The check compares now plus 10 hours with the modification time.
                            // Modified 2 days ago gives 2 days 10 hours, under 3, so the folder is
                            // copied; modified 3 days ago gives 3 days 10 hours, so it is skipped.
                            // An unparseable date falls back to DateTime's default and is always
                            // skipped.
                            TimeSpan diferencia = DateTime.Now.AddHours(10) - xfecha;
                            if (diferencia.TotalDays < 3)
                            {
                                DatosPersonalizadosDA.CrearCarpetaLocalDeS4(pEmpresaSeleccionada, carpeta);
                                this.Text = carpeta.Carpeta;
                                DatosPersonalizadosDA.CrearCarpetaManualDeS4(pEmpresaSeleccionada, carpeta.Carpeta, carpeta.CuitImportador, carpeta.VuestraReferencia);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always logs in afresh, binds the folders and writes the column names to debug output.
        /// When InsertarLocal is set it creates a local folder for every item with a
        /// CuitImportador, with no date window.
        /// </summary>
        private void CargarCarpetasS4Old(DatosAccesoWeb datosAccesoWeb, bool InsertarLocal)
        {
            string rtoken = ObtenerTokenApiSintia(datosAccesoWeb);
            List<ResultadoBusquedaCaratula> Carpetas = BusquedaCaratulaApiSintia(datosAccesoWeb.CuitEmpresaS4, rtoken);
            if (Carpetas != null)
            {
                gridControl1.DataSource = Carpetas;
                gridView1.GridControl = gridControl1;
                gridControl1.Refresh();
                foreach (DevExpress.XtraGrid.Columns.GridColumn column in gridView1.Columns)
                {
                    System.Diagnostics.Debug.WriteLine(" gridView1.Columns[" + column.Name.ToString() + "]");
                }
                gridView1.Columns["Id"].Visible = false;
                gridView1.Columns["EmpresaId"].Visible = false;
                gridView1.Columns["TipoSubregimen"].Visible = false;
                gridView1.Columns["CodigoSubregimen"].Visible = false;
                gridView1.Columns["Vendedor"].Visible = false;

                if (InsertarLocal)
                {
                    foreach (var carpeta in Carpetas)
                    {
                        if (carpeta.CuitImportador != null)
                            DatosPersonalizadosDA.CrearCarpetaLocalDeS4(pEmpresaSeleccionada, carpeta.Carpeta, carpeta.CuitImportador, carpeta.VuestraReferencia);
                    }
                }
            }
        }

        /// <summary>
        /// Imports remote importers as local clients. Items without a CUIT or Nombre, and CUITs
        /// already held by a local agent, are skipped; a message reports how many were created.
        /// </summary>
        private void CargaClientesS4(DatosAccesoWeb datosAccesoWeb)
        {
            string rtoken = ObtenerTokenApiSintia(datosAccesoWeb);
            List<ResultadoBusquedaClientes> Clientes = BusquedaClientesApiSintia(datosAccesoWeb.CuitEmpresaS4, rtoken);
            if (Clientes != null)
            {
                List<AgentesBusqueda> AgentesLista = AgentesBusquedaDA.selectAll(2);

                int ClientesCargados = 0;
                foreach (var Item in Clientes)
                {
                    if (Item.CUIT != null)
                    {
                        bool existe = false;
                        // AgentesLista is not refreshed as clients are added. Duplicates still
                        // cannot occur, because BusquedaClientesApiSintia already returns each
                        // CUIT only once.
                        foreach (var agente in AgentesLista)
                        {
                            if (agente.Cuit == Item.CUIT)
                            {
                                existe = true;
                            }
                        }
                        if (Item.Nombre != null && !existe)
                        {
                            DatosPersonalizadosDA.CrearClienteLocalDeS4(pEmpresaSeleccionada, Item.Nombre, Item.CUIT, Item.Domicilio, Item.Localidad, Item.CodigoPostal, Item.Telefono);
                            ClientesCargados++;
                        }
                    }
                }

                System.Windows.Forms.MessageBox.Show("La cantidad de Clientes ingresados fue " + ClientesCargados, "Aviso");
            }
        }

        /// <summary>
        /// Downloads all importers with a GET carrying only the bearer token, then keeps the first
        /// entry per CUIT with six fields copied.
        /// </summary>
        private System.Collections.Generic.List<ResultadoBusquedaClientes> BusquedaClientesApiSintia(string CuitEmpresa, string Token)
        {
            var URI = "https://api.sintia.com.ar/mongo/api/DespachanteImportador/GetImportadores";

            // Hago el Request
            var responseString = "";
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Token;

                responseString = client.DownloadString(URI);
            }

            // Deserializo la Respuesta
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();

            var resultado = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultadoBusquedaClientes>>(responseString, serializerSettings);

            List<ResultadoBusquedaClientes> ClientesSinRepetir = new List<ResultadoBusquedaClientes>();
            foreach (var Item in resultado)
            {
                // Matching uses string equality, so null CUITs count as equal too. For CUITs X, X,
                // null, Y the result holds the first X, one null entry and Y. The check scans the
                // growing list, so the cost grows with the square of the count.
                if (!ClientesSinRepetir.Exists(x => x.CUIT == Item.CUIT))
                {
                    var agregarcliente = new ResultadoBusquedaClientes()
                    {
                        CUIT = Item.CUIT,
                        Nombre = Item.Nombre,
                        Domicilio = Item.Domicilio,
                        CodigoPostal = Item.CodigoPostal,
                        Localidad = Item.Localidad,
                        Telefono = Item.Telefono
                    };

                    ClientesSinRepetir.Add(agregarcliente);
                }
            }

            return ClientesSinRepetir;
        }

        /// <summary>
        /// Logs in to ADV with the credentials fixed in this method, fetches the vouchers for the
        /// CUIT and verifier code, and inserts each one locally. It returns 1 whenever no exception
        /// escapes; service errors are shown by ConsultaConstacia_svmc and rethrown.
        /// </summary>
        private int getDatosComprasAFIPWEB(string CuitConsulta, string CodigoVerificador)
        {
            paramsLogin p_Login = new paramsLogin()
            {
                UserName = "usuario@empresa.example",
                Password = "YOUR_PASSWORD"
            };

            //entidad Resultado usuario y token
            string rtoken = ObtenerTokenApiADV(p_Login);

            List<AfipScrapComprobante> CargarDatos = ConsultaConstacia_svmc(CuitConsulta, CodigoVerificador, rtoken, p_Login.UserName);

            if (CargarDatos != null)
            {
                foreach (var afipScrapComprobante in CargarDatos)
                {
                    MisComprobantesDA.InsertarAfipScrapCompras(afipScrapComprobante);
                }
            }
            return 1;
        }

        /// <summary>
        /// Optionally refreshes the local purchases table from the web, then binds it for company
        /// nEmpresa and sets up the import and download button columns handled in
        /// gridControl1_Click. It returns true even when the list is null and nothing was bound.
        /// </summary>
        private bool CargarComprasAFIP(int nEmpresa, bool Web)
        {
            if (bdContable == "")
            {
                bdContable = "AlphaContable";
            }

            if (Web == true)
            {
                // The web refresh takes the CUIT and verifier code from the selected company's
                // access data, while the table below is read for nEmpresa, which load passes as 1.
                DatosAccesoWeb datosAcceso = CargarDatosAccesoWeb(Convert.ToInt16(pEmpresaSeleccionada));
                string CuitConsulta = datosAcceso.CuitEmpresaS4;
                string CodigoVerificador = datosAcceso.CodigoVerificador;

                int xAgregado = getDatosComprasAFIPWEB(CuitConsulta, CodigoVerificador);
            }

            List<ComprasAFIP> dt = MisComprobantesDA.getDatosComprasAFIP(Convert.ToInt16(nEmpresa));
            if (dt != null)
            {
                gridControl1.DataSource = dt;
                gridView1.GridControl = gridControl1;
                gridControl1.Refresh();

                // Columns are hidden unless their field name is in this list, so a new property of
                // ComprasAFIP stays hidden until it is added here.
                foreach (DevExpress.XtraGrid.Columns.GridColumn column in gridView1.Columns)
                {
                    column.OptionsColumn.AllowEdit = false;
                    switch (column.FieldName.ToString())
                    {
                        case "Fecha":
                        case "Tipo":
                        case "NnmeroDesde":
                        case "IVA":
                        case "Imp_Total":
                        case "Notas":
                        case "PuntodeVenta":
                        case "DenominacionEmisor":
                        case "Existe":
                            break;

                        default:
                            column.Visible = false;
                            break;
                    }
                }
                // arreglo de nombres de visuializacion
                gridView1.Columns["NnmeroDesde"].Caption = "Numero";

                // campo importar 

                repositoryItemImportarComprobante.Buttons.Clear();
                repositoryItemImportarComprobante.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
                repositoryItemImportarComprobante.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                DevExpress.XtraEditors.Controls.EditorButton EditorButton1 = new DevExpress.XtraEditors.Controls.EditorButton();
                EditorButton1.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                EditorButton1.Caption = "";
                EditorButton1.Width = 20;
                EditorButton1.Image = global::Busqueda_Avanzada.Properties.Resources.sm_importar;
                repositoryItemImportarComprobante.Buttons.Add(EditorButton1);
                // Existe shows the import glyph and is made editable so that a click reaches the
                // cell. The import logic runs in gridControl1_Click, keyed on the name colExiste.
                gridView1.Columns["Existe"].ColumnEdit = repositoryItemImportarComprobante;
                gridView1.Columns["Existe"].OptionsColumn.AllowEdit = true;

                // columna personalizada descargar

                DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonDescargar = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
                {
                    repositoryItemButtonDescargar.Buttons.Clear();
                    repositoryItemButtonDescargar.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
                    repositoryItemButtonDescargar.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                    DevExpress.XtraEditors.Controls.EditorButton buttonDescargar = new DevExpress.XtraEditors.Controls.EditorButton();
                    buttonDescargar.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                    buttonDescargar.Caption = "";
                    buttonDescargar.Width = 20;
                    buttonDescargar.Image = global::Busqueda_Avanzada.Properties.Resources.sm_descargar;
                    repositoryItemButtonDescargar.Buttons.Add(buttonDescargar);
                }

                // Unbound column carrying only the download glyph; gridControl1_Click recognises
                // it by the name colcolDescargar.
                DevExpress.XtraGrid.Columns.GridColumn descargargrilla = gridView1.Columns.AddField("colDescargar");
                descargargrilla.Visible = true;
                descargargrilla.UnboundType = DevExpress.Data.UnboundColumnType.String;
                descargargrilla.ColumnEdit = repositoryItemButtonDescargar;
                descargargrilla.OptionsColumn.AllowEdit = false;
                descargargrilla.OptionsFilter.AllowFilter = false;

                // columnas memo
                gridView1.Columns["DenominacionEmisor"].ColumnEdit = repositoryItemMemoEdit2;
                // Notas is editable in place. The import action reads this cell and saves it under
                // the "Notas" setting.
                gridView1.Columns["Notas"].ColumnEdit = repositoryItemMemoEdit2;
                gridView1.Columns["Notas"].OptionsColumn.AllowEdit = true;
                gridView1.Columns["Notas"].OptionsColumn.ReadOnly = false;
                gridView1.Columns["DenominacionEmisor"].MinWidth = 100;
            }

            return true;
        }

        /// <summary>
        /// Lists despachos from the web utilities for the broker CUITs returned by
        /// cargarDespachantes, one importer/exporter CUIT, the Carpeta filter and the row count in
        /// cantidad. When CuitImpoExpo equals string.Empty the method does nothing beyond the
        /// broker lookup.
        /// </summary>
        private void CargarDespachosWeb()
        {
            var lstDespachantes = new List<string>();

            if (bdContable == "")
            {
                bdContable = "AlphaContable";
            }

            var lstDespachos = INFO_DESPACHOSDA.cargarDespachantes(CuitDespachante, bdContable);
            if (lstDespachos.Count > 0)
            {
                lstDespachantes.Clear();
                foreach (Despachantes tDesp in lstDespachos)
                {
                    lstDespachantes.Add(tDesp.CUIT);
                }
            }

            var lstImportadoroExportadores = new List<string>();
            if (CuitImpoExpo != string.Empty)
            {
                lstImportadoroExportadores.Add(CuitImpoExpo);

                // Count of rows requested: text "200" gives 200, while empty or non-numeric text
                // gives 50.
                bool resultado = int.TryParse(cantidad.Text.ToString(), out int num);
                if (!resultado)
                {
                    num = 50;
                }

                Alpha.Utilidades.General.Entidades.Despacho.UtilidadesDespacho myDespacho = Alpha.Utilidades.General.DespachoUtils.ObtenerDespacho("24001IC04149409U");
                System.Diagnostics.Debug.Print(myDespacho?.NroDespacho);

                List<Alpha.Utilidades.General.Entidades.Despacho.UtilidadesDespacho> result;

                result = Alpha.Utilidades.General.DespachoUtils.ObtenerDespachos(lstDespachantes, lstImportadoroExportadores, Carpeta, 1, num);
                if (result != null && result.Count != 0)
                {
                    gridControl1.DataSource = result;
                    gridView1.GridControl = gridControl1;

                    // Every column is hidden first and then only the chosen ones are shown, so
                    // unknown properties of the result type never appear in the grid.
                    foreach (DevExpress.XtraGrid.Columns.GridColumn column in gridView1.Columns)
                        column.Visible = false;

                    gridView1.Columns["NroDespacho"].Visible = true;
                    gridView1.Columns["NroDespacho"].MinWidth = 120;
                    gridView1.Columns["Destinacion"].Visible = true;
                    gridView1.Columns["Destinacion"].Caption = "DEST";
                    gridView1.Columns["Destinacion"].MaxWidth = 40;
                    gridView1.Columns["IdentificadorPropio"].Visible = true;
                    gridView1.Columns["IdentificadorPropio"].Caption = "CARPETA";
                    gridView1.Columns["IdentificadorPropio"].MinWidth = 80;
                    gridView1.Columns["CompradorVendedor"].Visible = true;

                    gridView1.Columns["PesoGuia"].Visible = false;

                    gridView1.Columns["DivisaFOB"].Visible = true;
                    gridView1.Columns["DivisaFOB"].Caption = "DIV";
                    gridView1.Columns["DivisaFOB"].MaxWidth = 30;

                    gridView1.Columns["PesoGuia"].Visible = false;

                    gridView1.Columns["MontoFOB"].Visible = true;
                    gridView1.Columns["MontoFOB"].Caption = "FOB";

                    gridView1.Columns["EstadoDeclaracion"].Caption = "Estado Declaracion";
                    gridView1.Columns["FechaOficializacion"].Visible = true;
                    gridView1.Columns["FechaOficializacion"].Caption = "FECHA";
                    gridView1.Columns["FechaOficializacion"].MaxWidth = 70;
                }
                else
                {
                    // Builds the broker list for the message. For brokers A and B the text becomes
                    // "  - A" and then "   - A - B", since each step prefixes a space to the whole
                    // string.
                    string xDespachantes = "";
                    foreach (var wCUITD in lstDespachantes)
                    {
                        xDespachantes = " " + xDespachantes + " - " + wCUITD;
                    }

                    var xmsg = "No se encontro informacion con los siguiente parametros: " + "\r\n" +
                                            "Cuit Despachante/s: " + xDespachantes + "\r\n" +
                                            "Cuit Importador/Exportador: " + CuitImpoExpo + "\r\n";

                    // The folder line is added only when a folder filter was in effect.
                    if (Carpeta != string.Empty && Carpeta != null)
                        xmsg = xmsg + "Carpeta: " + Carpeta;

                    DialogResult dialogResult = MessageBox.Show(xmsg, "¡Atención!", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Ejecuta un proceso y espera a que termine.
        /// </summary>
        /// <param name="exePath">Ruta del ejecutable</param>
        /// <param name="argumentos">Argumentos a pasar por línea de comandos</param>
        /// <returns>Código de salida (ExitCode), o -1 si hay error</returns>
        private int ShellAndWait(string exePath, string argumentos = "")
        {
            try
            {
                using (Process proceso = new Process())
                {
                    proceso.StartInfo.FileName = exePath;
                    proceso.StartInfo.Arguments = argumentos;
                    // With UseShellExecute true, the file is started through the shell.
                    // WaitForExit then blocks the UI thread until the program ends, so the form
                    // does not respond in the meantime.
                    proceso.StartInfo.UseShellExecute = true;
                    proceso.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                    proceso.Start();
                    proceso.WaitForExit();

                    return proceso.ExitCode;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Error al ejecutar el proceso:" + Environment.NewLine + exePath + Environment.NewLine + Environment.NewLine + ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Handles cell clicks for the AFIP purchase lists only. It reads Generadorid, NnmeroDesde
        /// and CAE from the focused row first, turning null cell values into string.Empty.
        /// </summary>
        private void gridControl1_Click(object sender, EventArgs e)
        {
            string xGenerardorId = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["Generadorid"])?.ToString() ?? string.Empty;
            string xNroComprobante = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["NnmeroDesde"])?.ToString() ?? string.Empty;
            string xCAE = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["CAE"])?.ToString() ?? string.Empty;

            switch (this.entidad.ToString().ToLower())
            {
                case "comprasafip":
                case "comprasafipweb":
                    var grid = gridView1;
                    DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info;
                    var pt = grid.GridControl.PointToClient(Control.MousePosition);
                    info = grid.CalcHitInfo(pt);
                    // The hit test makes clicks on headers, the filter row or empty space return
                    // without acting.
                    if (!info.InRowCell)
                        return;

                    switch (gridView1.FocusedColumn.Name)
                    {
                        case "colExiste":
                            // Importing needs an existing supplier: Notas and idAgente are read
                            // inside try blocks so that a missing value leaves them empty, and an
                            // empty idAgente stops the action with a message.
                            var xNotaFiscal = string.Empty;
                            var xIdAgente = string.Empty;
                            try
                            {
                                xNotaFiscal = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["Notas"]).ToString();
                            }
                            catch { }

                            try
                            {
                                xIdAgente = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["idAgente"]).ToString();
                            }
                            catch { }

                            if (xIdAgente == string.Empty)
                            {
                                MessageBox.Show("Proveedor Aun No Creado");
                                return;
                            }
                            string xDenominacionEmisor = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["DenominacionEmisor"]).ToString();

                            DialogResult dialogResult = MessageBox.Show("¿Confirma Importar el comprobante : " + xNroComprobante + " de " + xDenominacionEmisor + "?", "¡Atención!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            // Only Yes imports: Key gets Generadorid, Carpeta gets "OK", and Notas
                            // and IdAgente are saved for the caller before the application exits.
                            // No and Cancel leave everything unchanged.
                            if (dialogResult == DialogResult.Yes)
                            {
                                Registro.SaveSetting("Sistema_Contable", "Busqueda", "Key", xGenerardorId);
                                Registro.SaveSetting("Sistema_Contable", "Busqueda", "Carpeta", "OK");
                                Registro.SaveSetting("Sistema_Contable", "Busqueda", "Notas", xNotaFiscal);
                                Registro.SaveSetting("Sistema_Contable", "Busqueda", "IdAgente", xIdAgente);
                                System.Windows.Forms.Application.Exit();
                            }

                            break;
                        case "colcolDescargar":
                            // COLUMNA PARA DESCARGAR
                            string xIdAgente1 = string.Empty;
                            try
                            {
                                xIdAgente1 = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, gridView1.Columns["idAgente"]).ToString();
                            }
                            catch { }

                            // Downloading also needs an existing supplier; without idAgente it
                            // stops with a message.
                            if (xIdAgente1 == string.Empty)
                            {
                                MessageBox.Show("Proveedor Aun No Creado");
                                return;
                            }

                            string connectionString = Configuracion.ConnectionString;
                            string shell_AlphaQR = Path.Combine(Application.StartupPath, "AlphaQR.exe");
                            // Arguments are the quoted connection string, the company, the literal
                            // 1, "Adm" and the CAE. With CAE "123" and company "5" this gives
                            // "\"<connection string>\" 5 1 Adm 123".
                            string argumentos = $"\"{connectionString}\" {pEmpresaSeleccionada} {1} Adm {xCAE}";

                            int codigoSalida = ShellAndWait(shell_AlphaQR, argumentos);

                            // A non-zero exit code, including -1 when ShellAndWait could not start
                            // the program, only shows a message; the report still opens
                            // afterwards.
                            if (codigoSalida != 0)
                            {
                                MessageBox.Show("El proceso finalizó con errores. Código: " + codigoSalida);
                            }

                            string VerFacturacion_File = Path.Combine(Application.StartupPath, @"Reportes CR\Ver_FC_A_ARCA.rpt");
                            this.Text = VerFacturacion_File;

                            Configuracion.ObtenerCredenciales(out string xususario, out string xpassword, out string xserver, out string xdatabase);

                            // N_AsientoGlobal requires a numeric Generadorid: the empty string
                            // produced for a missing value makes Convert.ToInt32 throw
                            // FormatException.
                            ParametrosImpresionFactura pParametrosRpt = new ParametrosImpresionFactura()
                            {
                                filename = VerFacturacion_File,
                                N_AsientoGlobal = Convert.ToInt32(xGenerardorId),
                                Flag_Proforma = 2,
                                Flag_Rendicion = 0,
                                Flag_Terceros = 0,
                                Id_Empresa = 1,
                                Usuario_SQL = xususario,
                                Password_SQL = xpassword,
                                Servidor = xserver,
                                Database = xdatabase
                            };

                            // The preview opens modeless through Show, so the wait cursor is reset
                            // right away and this form stays open.
                            frmCrystalReporte frmPreview = new frmCrystalReporte(pParametrosRpt);
                            this.Cursor = Cursors.WaitCursor;
                            frmPreview.Show();
                            this.Cursor = Cursors.Default;

                            break;
                        default:
                            break;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs two independent downloads for the despacho number: the web despacho into the local
        /// tables, then the carátula from the PostMaria service. An insert result of -1 shows a
        /// message, and the second step runs whatever the first one did.
        /// </summary>
        private void bajarInformacionaProcesoXML(string NroDespacho)
        {
            var despacho = Alpha.Utilidades.General.DespachoUtils.ObtenerDespacho(NroDespacho);
            if (despacho != null)
            {
                int insertado = INFO_DESPACHOSDA.InsertarDespachoDescargado(despacho, bdContable);
                if (insertado == -1)
                {
                    MessageBox.Show("No de Pudo descargar el Despacho");
                }
            }

            var caratula = CompletarDespachoApiPostMaria(NroDespacho, despacho, Convert.ToInt16(pEmpresaSeleccionada));
            if (caratula != null)
            {
                int insertado = INFO_DESPACHOSDA.InsertarDespachoPostMariaDescargado(caratula, bdContable);
                if (insertado == -1)
                {
                    MessageBox.Show("No de Pudo descargar el Despacho");
                }
            }
        }

        /// <summary>
        /// Returns the stored access data for the company or, when none exists, a new empty
        /// DatosAccesoWeb, never null; callers therefore test EmpresaId instead. It also puts
        /// "AlphaContable" into an empty bdContable before querying.
        /// </summary>
        private DatosAccesoWeb CargarDatosAccesoWeb(int nEmpresa)
        {
            if (bdContable == "")
            {
                bdContable = "AlphaContable";
            }
            DatosAccesoWeb pDatosAcceso = new DatosAccesoWeb();
            DatosAccesoWeb xDatosAccesoWeb = DatosPersonalizadosDA.getDatosAccesoWeb(Convert.ToInt16(nEmpresa), bdContable);
            if (xDatosAccesoWeb != null)
            {
                pDatosAcceso = xDatosAccesoWeb;
            }
            return pDatosAcceso;
        }

        /// <summary>
        /// Logs in to PostMaria with the company's stored UserName and Password and fetches the
        /// carátula. Fetch errors come back as null, but login errors throw from
        /// ObtenerTokenApiPostMaria.
        /// </summary>
        private DTO_Caratula CompletarDespachoApiPostMaria(string NroDespacho, Alpha.Utilidades.General.Entidades.Despacho.UtilidadesDespacho DespachoWeb, int IdEmpresa)
        {
            DTO_Caratula caratula = null;
            DatosAccesoWeb datosAcceso = CargarDatosAccesoWeb(IdEmpresa);

            paramsLoginPM p_LoginPm = new paramsLoginPM()
            {
                usuario = datosAcceso.UserName,
                Password = datosAcceso.Password
            };
            var token = ObtenerTokenApiPostMaria(p_LoginPm);

            DTO_Caratula respCaratula = GetCaratulaByNroDespacho(NroDespacho, token);
            if (respCaratula != null)
            {
                caratula = respCaratula;
            }

            return caratula;
        }

        /// <summary>
        /// Binds the local despachos table with SinTope passed to selectAll, renames its columns,
        /// and applies the folder as a grid filter that the user can see and remove.
        /// </summary>
        private void CargarDespachosTradicional(string pCarpeta, int SinTope)
        {
            var result = INFO_DESPACHOSDA.selectAll(SinTope);
            if (result == null)
            {
                MessageBox.Show("Error cargando Despachos");
                Close();
            }
            else
            {
                gridControl1.DataSource = result;
                gridView1.GridControl = gridControl1;

                gridView1.Columns["DESPACHO"].MinWidth = 120;

                gridView1.Columns["DESTINACION"].Caption = "DEST";
                gridView1.Columns["DESTINACION"].MaxWidth = 40;

                gridView1.Columns["IDENTIFICADOR_PROPIO"].Caption = "CARPETA";
                gridView1.Columns["IDENTIFICADOR_PROPIO"].MinWidth = 80;

                gridView1.Columns["CUIT_IMPO_EXPO"].Visible = false;
                gridView1.Columns["COMPRADOR_VENDEDOR"].Visible = true;
                gridView1.Columns["PESO_BRUTO_BULTOS"].Visible = false;

                gridView1.Columns["DIVISA_FOB"].Caption = "DIV";
                gridView1.Columns["DIVISA_FOB"].MaxWidth = 30;

                gridView1.Columns["MONTO_FOB"].Caption = "FOB";
                gridView1.Columns["ESTADO_DESPACHO"].Caption = "ESTADO CONSULTA";
                gridView1.Columns["RESPONSABLE"].Caption = "RESPONSABLE CONSULTA";
                gridView1.Columns["FECHA_OFICIALIZACION"].Caption = "FECHA";
                gridView1.Columns["FECHA_OFICIALIZACION"].MaxWidth = 70;

                if (pCarpeta != string.Empty)
                {
                    DevExpress.XtraGrid.Views.Base.ViewColumnFilterInfo knownColumnFilterInfo =
                    new DevExpress.XtraGrid.Views.Base.ViewColumnFilterInfo(
                            gridView1.Columns["IDENTIFICADOR_PROPIO"],
                            new DevExpress.XtraGrid.Columns.ColumnFilterInfo("[IDENTIFICADOR_PROPIO] = '" + pCarpeta.Replace("'", "''") + "'"));
                    gridView1.ActiveFilter.Add(knownColumnFilterInfo);
                }
            }
        }

        #region Canclicks Varios
        /// <summary>
        /// Reloads the web list without the folder filter, using the row count currently typed in
        /// cantidad.
        /// </summary>
        private void simpleButton1_Click_1(object sender, EventArgs e)
        {
            Carpeta = null;
            CargarDespachosWeb();
        }
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        private void treeList1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Copies the company's recently modified remote folders into the local database and exits.
        /// The message and the exit happen whether or not an EmpresaId was found.
        /// </summary>
        private void sbDescargarCarpetas_Click(object sender, EventArgs e)
        {
            DatosAccesoWeb datosAcceso11 = CargarDatosAccesoWeb(Convert.ToInt16(pEmpresaSeleccionada));
            if (datosAcceso11.EmpresaId != string.Empty && datosAcceso11.EmpresaId != null)
            {
                entidad = "CarpetasS4";
                CargarCarpetasS4(datosAcceso11, true);
            }
            MessageBox.Show("Descarga Exitosa", "¡Atencion!", MessageBoxButtons.OK, MessageBoxIcon.Information);
            System.Windows.Forms.Application.Exit();
        }
        /// <summary>
        /// Switches between gridView1 and advBandedGridView1 as the main view, using gridView1's
        /// ShowPreview flag as the toggle state. Column setup elsewhere targets gridView1 only.
        /// </summary>
        private void simpleButton2_Click_1(object sender, EventArgs e)
        {
            if (gridView1.OptionsView.ShowPreview == true)
            {
                gridView1.OptionsView.ShowPreview = false;
                gridControl1.MainView = gridView1;
            }
            else
            {
                gridView1.OptionsView.ShowPreview = true;
                gridControl1.MainView = advBandedGridView1;
            }
        }

        private void gridView1_CustomDrawCell_1(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
        }

        private void gridView1_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            DevExpress.XtraGrid.Views.Base.ColumnView view = this.gridControl1.MainView as DevExpress.XtraGrid.Views.Base.ColumnView;
            DevExpress.XtraGrid.Views.Grid.GridView view1 = sender as DevExpress.XtraGrid.Views.Grid.GridView;

            switch (entidad.ToString().ToLower())
            {
                case "carpetasxxx":
                    break;
            }
        }

        private void gridView1_RowStyle_1(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e)
        {
        }
        /// <summary>
        /// Negative handles belong to the filter row and group rows and are skipped. Only
        /// "comprasafip", not the web variant, gets bold Tipo cells: invoices AliceBlue, debit
        /// notes DeepSkyBlue and credit notes IndianRed.
        /// </summary>
        private void gridView1_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            if (e.RowHandle < 0)
                return;

            DevExpress.XtraGrid.Views.Base.ColumnView view = this.gridControl1.MainView as DevExpress.XtraGrid.Views.Base.ColumnView;
            DevExpress.XtraGrid.Views.Grid.GridView view1 = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            string xTipo;

            switch (entidad.ToString().ToLower())
            {
                case "comprasafip":
                    if (e.Column.Name == "colTipo")
                    {
                        xTipo = view1.GetRowCellDisplayText(e.RowHandle, view1.Columns["Tipo"]);
                        switch (xTipo)
                        {
                            case "FACTURA A":
                            case "FACTURA B":
                            case "FACTURA C":
                                e.Appearance.Font = new Font(e.Column.AppearanceCell.Font, FontStyle.Bold);
                                e.Appearance.BackColor = Color.AliceBlue;
                                break;
                            case "NOTA DE DEBITO B":
                            case "NOTA DE DEBITO A":
                            case "NOTA DE DEBITO C":
                                e.Appearance.Font = new Font(e.Column.AppearanceCell.Font, FontStyle.Bold);
                                e.Appearance.BackColor = Color.DeepSkyBlue;
                                break;
                            case "NOTA DE CREDITO B":
                            case "NOTA DE CREDITO A":
                            case "NOTA DE CREDITO C":
                                e.Appearance.Font = new Font(e.Column.AppearanceCell.Font, FontStyle.Bold);
                                e.Appearance.BackColor = Color.IndianRed;
                                break;

                            default:
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the outline from four 90-degree arcs, using radius as the size of each arc's
        /// bounding square. For a 100x50 rectangle with radius 10, each corner curve fits a 10x10
        /// box, so the visible corner radius is 5.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath GetRoundedRectangle(Rectangle rect, int radius)
        {
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();
            return path;
        }

        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
        }

        private void Form1_Deactivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Button version of the "importclientess4" load branch. It checks that the company id is
        /// numeric before converting it and needs a non-empty EmpresaId.
        /// </summary>
        private void cmdDescargarClientes_Click(object sender, EventArgs e)
        {
            if (Alpha.Util.Validation.isValidNumeric(pEmpresaSeleccionada))
            {
                DatosAccesoWeb datosAccesoWeb = CargarDatosAccesoWeb(Convert.ToInt16(pEmpresaSeleccionada));

                if (datosAccesoWeb.EmpresaId != string.Empty && datosAccesoWeb.EmpresaId != null)
                {
                    CargaClientesS4(datosAccesoWeb);
                }
            }
        }

        /// <summary>
        /// Runs the file through cmd.exe /C with no window and waits for it to finish. Start errors
        /// are written to the console instead of being thrown.
        /// </summary>
        private void ExecuteShellCommand(string _FileToExecute, string _CommandLine)
        {
            System.Diagnostics.Process pcsCompiler = null;
            try
            {
                pcsCompiler = new System.Diagnostics.Process();

                string fileName = String.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        @"{0}\cmd.exe",
                        Environment.SystemDirectory);

                string arguments;
                // For ("Explorer.exe", "/select ,\"X\"") the arguments become /C Explorer.exe
                // /select ,"X".
                arguments = String.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        @"/C {0}",
                        _FileToExecute);

                if (_CommandLine != null &&
                        _CommandLine.Length > 0)
                {
                    arguments = arguments + String.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            @" {0}", _CommandLine, System.Globalization.CultureInfo.InvariantCulture);
                }

                System.Diagnostics.ProcessStartInfo startInfo =
                        new System.Diagnostics.ProcessStartInfo(fileName, arguments);

                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardError = true;

                pcsCompiler.StartInfo = startInfo;

                pcsCompiler.Start();
                pcsCompiler.WaitForExit();
                pcsCompiler.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception we)
            {
                System.Console.WriteLine("Win32 Exception caught in process: {0}", we.ToString());
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception caught in process: {0}", e.ToString());
            }
            finally
            {
                pcsCompiler.Close();
                pcsCompiler.Dispose();
                pcsCompiler = null;
            }
        }

        /// <summary>
        /// Exports the grid to an XLS file in a new subfolder of the user's Documents folder, then
        /// opens Explorer with that file selected.
        /// </summary>
        private void simpleButton2_Click_2(object sender, EventArgs e)
        {
            string carpetaTemporal;
            string destino;
            string pPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DirectoryInfo info = new DirectoryInfo(pPath);
            // Both numbers come from the same Documents LastWriteTime, so they are equal. Ticks T
            // give the folder "T+1" and the file "Detalle_Busqueda_T+1.XLS".
            long xInstante = info.LastWriteTime.Ticks + 1;

            long xInstante1 = info.LastWriteTime.Ticks + 1;
            carpetaTemporal = System.IO.Path.Combine(pPath, xInstante1.ToString());
            System.IO.Directory.CreateDirectory(carpetaTemporal);

            destino = string.Format("Detalle_Busqueda_{0}.XLS", xInstante);
            destino = Path.Combine(carpetaTemporal, destino);

            DevExpress.XtraPrinting.XlsExportOptions options = new DevExpress.XtraPrinting.XlsExportOptions() { ShowGridLines = true };

            gridControl1.ExportToXls(destino, options);

            // Explorer's /select switch opens the containing folder with the exported file
            // highlighted.
            ExecuteShellCommand("Explorer.exe", "/select ,\"" + destino + "\"");
        }

        private void repositoryItemImportarComprobante_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the invoice-reading screen for the selected company.
        /// </summary>
        private void simpleButton3_Click(object sender, EventArgs e)
        {
            frmDocScan fs4 = new frmDocScan(pEmpresaSeleccionada);
            fs4.Show();
        }

        #endregion
    }
}
