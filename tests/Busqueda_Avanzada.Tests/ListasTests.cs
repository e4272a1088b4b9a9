/*
 * Drives the search window end to end against a freshly reset database. Each test seeds rows with
 * SQL and writes the hand-off values into the registry section that Host manages, such as the
 * entity, the company and an optional key or folder. It then opens Form1, inspects the grid, and
 * reads back what the window wrote to Key and related values. User actions go through Usuario,
 * which presses Enter through ProcessCmdKey, types into the find panel or clicks a cell with a
 * real mouse event. All tests share one registry section and one database, so they depend on
 * running one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NUnit.Framework;

namespace Busqueda_Avanzada.Tests
{
    /// <summary>The lists read from the local database through the SQL Server stand-in.</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class ListasTests
    {
        /// <summary>
        /// Runs before every test. Reset drops and reloads the schema so each test sees only the
        /// rows it inserts. Dialogs.Start clears the recorded message texts and makes every box
        /// answer Yes again.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            Db.Reset();
            Dialogs.Start();
        }

        /// <summary>
        /// Reads the private gridControl1 field by reflection, since the tests reach the grid's
        /// inner DataGridView and filter box through it.
        /// </summary>
        static GridControl Grilla(Form1 form) { return Host.Field<GridControl>(form, "gridControl1"); }

        [Test]
        public void ClientesSeBuscanYAceptarGuardaElGeneradorid()
        {
            // Two rows have id_rol 2 and one has 5, and the clientes list is expected to show only
            // the two with role 2.
            Db.Exec("INSERT INTO agentes (generadorid, id_rol, nombre, ciudad, documento_numero) VALUES " +
                    "(11, 2, 'Ferreteria Lopez', 'Rosario', '20-11111111-2'), (12, 2, 'Panaderia Sur', 'Cordoba', '30-22222222-3'), " +
                    "(13, 5, 'Proveedor Norte', 'Salta', '30-33333333-4')");
            // Autofiltro=True turns on the filter row, which holds the FilterNombre box used
            // below.
            Host.Write("Entidad=clientes", "Empresa=1", "Autofiltro=True");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                CollectionAssert.AreEquivalent(new[] { "Ferreteria Lopez", "Panaderia Sur" }, Host.Columna(vista, "Nombre"));
                // The key column is loaded but hidden, yet Aceptar later writes its value, 12, to
                // Key.
                Assert.IsFalse(vista.Columns["Generadorid"].Visible);

                // Enter in the filter row applies the filter; neither it nor Aceptar picks the filter row.
                TextBox filtro = (TextBox)Grilla(form).Controls.Find("FilterNombre", true).Single();
                filtro.Select();
                // Lower-case text still leaves 'Ferreteria Lopez' as the one row, so the filter
                // match ignores case.
                filtro.Text = "lopez";
                Usuario.Enter(form);
                Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdAceptar").PerformClick();
                // An empty string rather than null means Aceptar wrote an empty value, because
                // Read returns null when the value is absent and Host.Write did not write Key.
                Assert.AreEqual("", Host.Read("Key"));
                CollectionAssert.AreEqual(new[] { "Ferreteria Lopez" }, Host.Columna(vista, "Nombre"));
                // Clearing the filter and clicking a Nombre cell returns all rows and takes focus
                // out of the filter box before the find-panel search.
                filtro.Text = "";
                Usuario.ClickCelda(Grilla(form), "colNombre", 0);

                // The find panel narrows the list to Panaderia Sur alone, so that is the row
                // Aceptar saves, giving Key 12.
                Usuario.Buscar(Grilla(form), "panad");
                Assert.AreEqual(1, vista.RowCount);
                Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdAceptar").PerformClick();
                Assert.AreEqual("12", Host.Read("Key"));
            }
        }

        [Test]
        public void ProveedoresEnterGuardaElProveedorEnfocado()
        {
            // The role-5 row is the supplier, and the role-2 row in the same table must not be
            // listed.
            Db.Exec("INSERT INTO agentes (generadorid, id_rol, nombre, documento_numero) VALUES (21, 2, 'Cliente', '1'), (22, 5, 'Proveedor Norte', '2')");
            // The entity name is written capitalised here, unlike the other tests, and it still
            // selects the supplier list.
            Host.Write("Entidad=Proveedores", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                CollectionAssert.AreEqual(new[] { "Proveedor Norte" }, Host.Columna(Host.Vista(form), "Nombre"));
                // No row is focused explicitly, so Enter saves the first and only row and Key
                // becomes 22.
                Usuario.Enter(form);
                Assert.AreEqual("22", Host.Read("Key"));
            }
        }

        [Test]
        public void CuentasMuestraElArbolImputableDeLaEmpresa()
        {
            // Row 31 is not imputable and row 34 belongs to company 2, so for Empresa=1 only Caja
            // and Bancos should be listed.
            Db.Exec("INSERT INTO cuentas (generadorid, id_empresa, cuentanumero, cuentanombre, imputable) VALUES " +
                    "(31, 1, '1', 'Activo', false), (32, 1, '1.01', 'Caja', true), (33, 1, '1.02', 'Bancos', true), (34, 2, '1.01', 'Otra empresa', true)");
            Host.Write("Entidad=cuentas", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                CollectionAssert.AreEqual(new[] { "Caja", "Bancos" }, Host.Columna(vista, "CuentaNombre"));
                // Focusing handle 1, the second row Bancos, makes Enter save 33 instead of the
                // first row's 32.
                vista.FocusedRowHandle = 1;
                Usuario.Enter(form);
                Assert.AreEqual("33", Host.Read("Key"));
            }
        }

        [Test]
        public void LiquidacionesDelDespachoEnKeySoloSeVenYGuardanKeyVacia()
        {
            // Two lines belong to the despacho passed as Key and one to another despacho, so only
            // DIE and TASA should appear.
            Db.Exec("INSERT INTO despacho_liquidaciones (idn_despacho, nro_linea, ltaxabr, tipo_obligacion, monto_concepto) VALUES " +
                    "('24001IC04000001A', 1, 'DIE', 'PAGO', 1500.50), ('24001IC04000001A', 2, 'TASA', 'PAGO', 10), ('24001IC04000002B', 1, 'IVA', 'PAGO', 99)");
            // Here Key is an input naming the despacho whose lines are listed, and the window is
            // expected to overwrite it with an empty string.
            Host.Write("Entidad=despacho_liquidaciones", "Empresa=1", "Key=24001IC04000001A");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                CollectionAssert.AreEquivalent(new[] { "DIE", "TASA" }, Host.Columna(vista, "LTAXABR"));
                Assert.AreEqual("CONCEPTO", vista.Columns["LTAXABR"].Caption);
                Assert.IsFalse(vista.Columns["NRO_LINEA"].Visible);
                // This list is view-only: Aceptar is hidden and Enter stores an empty Key instead
                // of a row value.
                Assert.IsFalse(Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdAceptar").Visible);
                Usuario.Enter(form);
                Assert.AreEqual("", Host.Read("Key"));
            }
        }

        [Test]
        public void DespachosLocalesSeFiltranPorLaCarpetaDelRegistro()
        {
            // 'IM''9' in SQL stores IM'9 with a single quote, and the second open below relies on
            // it.
            Db.Exec("INSERT INTO info_despachos (despacho, identificador_propio, fecha_oficializacion) VALUES " +
                    "('24001IC04000001A', 'IM-7', '2024-05-01'), ('24001IC04000002B', 'IM-8', '2024-05-02'), ('24001IC04000003C', 'IM''9', '2024-05-03')");
            // Carpeta picks the row whose identificador_propio equals it, and that column is shown
            // under the CARPETA caption.
            Host.Write("Entidad=despachos", "Empresa=1", "Carpeta=IM-8");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                CollectionAssert.AreEqual(new[] { "24001IC04000002B" }, Host.Columna(vista, "DESPACHO"));
                Assert.AreEqual("CARPETA", vista.Columns["IDENTIFICADOR_PROPIO"].Caption);
                Usuario.Enter(form);
                Assert.AreEqual("24001IC04000002B", Host.Read("Key"));
            }
            // A folder with a quote in its name: the criterion doubles it and still matches.
            Host.Write("Entidad=despachos", "Empresa=1", "Carpeta=IM'9");
            using (Form1 form = Host.Open())
                CollectionAssert.AreEqual(new[] { "24001IC04000003C" }, Host.Columna(Host.Vista(form), "DESPACHO"));
            // Without a folder every operation is listed, newest first.
            Host.Write("Entidad=despachos", "Empresa=1");
            using (Form1 form = Host.Open())
                CollectionAssert.AreEqual(new[] { "24001IC04000003C", "24001IC04000002B", "24001IC04000001A" }, Host.Columna(Host.Vista(form), "DESPACHO"));
        }

        [Test]
        public void CarpetasLocalesSinAccesoS4GuardanLaCarpeta()
        {
            // Company 1 owns IM-100 and IM-101, while company 2 owns IM-200. Only IM-100 has
            // movements: two COMPRA rows of 100 and 50.
            Db.Exec("INSERT INTO agentes (generadorid, id_rol, nombre, documento_numero) VALUES (41, 2, 'Importadora Sur', '30-44444444-5');" +
                    "INSERT INTO carpetas (id_empresa, carpeta, id_agente) VALUES (1, 'IM-100', 41), (1, 'IM-101', 41), (2, 'IM-200', 41);" +
                    "INSERT INTO movimientos_carpeta (id_empresa, carpeta, tipo, importe) VALUES (1, 'IM-100', 'COMPRA', 100), (1, 'IM-100', 'COMPRA', 50);");
            Host.Write("Entidad=carpetas", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                // ValorizadosUnicamente goes without a value, so the procedure's default keeps
                // the folder that has no movements too.
                CollectionAssert.AreEquivalent(new[] { "IM-100", "IM-101" }, Host.Columna(vista, "Carpeta"));
                // The Total Compras caption sits on the t_Compras field, and Cuit is loaded but
                // hidden.
                Assert.AreEqual("Total Compras", vista.Columns["t_Compras"].Caption);
                Assert.IsFalse(vista.Columns["Cuit"].Visible);
                // Row order is not asserted, so the row index is looked up by folder name before
                // its total is read and the row focused.
                int fila = Array.IndexOf(Host.Columna(vista, "Carpeta"), "IM-100");
                // The total sums the folder's movements, 100 + 50 = 150, converted to decimal
                // whatever numeric type the cell holds.
                Assert.AreEqual(150m, Convert.ToDecimal(vista.GetRowCellValue(fila, vista.Columns["t_Compras"])));
                vista.FocusedRowHandle = fila;
                Usuario.Enter(form);
                Assert.AreEqual("IM-100", Host.Read("Key"));
            }
        }

        [Test]
        public void UnaBaseInalcanzableAvisaYCierraLaVentana()
        {
            // CS points at local port 1 with a three-second connect timeout, so loading fails
            // quickly instead of holding up the run.
            Host.Write("Entidad=clientes", "Empresa=1", "CS=Data Source=127.0.0.1,1;Initial Catalog=AlphaContable;User ID=sa;Password=sa;Connect Timeout=3");
            using (Form1 form = Host.Open())
            {
                // The load error appears as a message box recorded by Dialogs, and the window ends
                // hidden instead of staying open.
                Assert.That(Dialogs.Shown, Has.Member("Error cargando Agentes"));
                Assert.IsFalse(form.Visible);
            }
        }

        /// <summary>
        /// Seeds a company tax id for company 1, one supplier agent and three vouchers. Two
        /// vouchers have an emitter number whose digits equal the agent's documento_numero without
        /// its dashes, and one matches no agent.
        /// </summary>
        static void CargarComprasAfip()
        {
            Db.Exec("INSERT INTO datosaccesoweb (id_empresa, cuitempresas4) VALUES (1, '30-71111111-9');" +
                    "INSERT INTO agentes (generadorid, id_rol, nombre, documento_numero) VALUES (51, 5, 'Transportes Rapidos SA', '30-75555555-3');" +
                    "INSERT INTO afipscrap_comprobantes (generadorid, idconsulta, cuitconsulta, fecha, tipo, puntoventa, numerodesde, numerohasta, codigoautorizacion, " +
                    "tipodocumentoemisor, numerodocumentoemisor, denominacionreceptor, importeiva, importeop) VALUES " +
                    "(61, 1, 30711111119, '2024-06-03', 1, 3, 1523, 1523, '74231234567890', 80, 30755555553, 'Transportes Rapidos SA', 21, 121), " +
                    "(62, 1, 30711111119, '2024-06-02', 3, 3, 77, 77, '74231234500002', 80, 30755555553, 'Transportes Rapidos SA', 2.1, 12.1), " +
                    "(63, 1, 30711111119, '2024-06-01', 6, 1, 88, 88, '74231234500001', 80, 20366666669, 'Gomez Maria', 0, 50);");
        }

        [Test]
        public void ComprasAfipColoreaLosTiposEImportaElComprobanteDelGlifo()
        {
            CargarComprasAfip();
            // The data-access call is checked directly first, so a wrong count points at the query
            // rather than the window.
            Assert.AreEqual(3, MisComprobantesDA.getDatosComprasAFIPDT(1).Rows.Count);
            Host.Write("Entidad=comprasafip", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                // Rows come newest fecha first, and tipo codes 1, 3 and 6 are shown as the three
                // names asserted here.
                CollectionAssert.AreEqual(new[] { "FACTURA A", "NOTA DE CREDITO A", "FACTURA B" }, Host.Columna(vista, "Tipo"));
                // The field keeps the name NnmeroDesde exactly as written, and only its caption
                // reads Numero.
                Assert.AreEqual("Numero", vista.Columns["NnmeroDesde"].Caption);
                Assert.IsFalse(vista.Columns["CAE"].Visible);

                DataGridView celdas = Host.Field<DataGridView>(Grilla(form), "Grid");
                // The inner DataGridView carries each GridColumn in its column Tag, so the Tipo
                // column's index is found through that tag.
                int tipo = celdas.Columns.Cast<DataGridViewColumn>().Single(c => ((DevExpress.XtraGrid.Columns.GridColumn)c.Tag).FieldName == "Tipo").Index;
                // The first row, a FACTURA A, is AliceBlue, and the second, the credit note, is
                // IndianRed.
                Assert.AreEqual(System.Drawing.Color.AliceBlue, celdas.Rows[0].Cells[tipo].Style.BackColor);
                Assert.AreEqual(System.Drawing.Color.IndianRed, celdas.Rows[1].Cells[tipo].Style.BackColor);

                // The supplier of "Gomez Maria" is not created yet.
                Usuario.ClickCelda(Grilla(form), "colExiste", 2);
                // Row 2's emitter number 20366666669 matches no agent, so the import stops with a
                // message and Key stays empty.
                Assert.That(Dialogs.Shown, Has.Member("Proveedor Aun No Creado"));
                Assert.AreEqual("", Host.Read("Key"));

                Usuario.ClickCelda(Grilla(form), "colExiste", 0);
                // Dialogs answers Yes to this confirmation, so the import goes ahead and writes
                // voucher 61, Carpeta OK and supplier 51.
                Assert.That(Dialogs.Shown.Last(), Does.StartWith("¿Confirma Importar el comprobante : 1523 de Transportes Rapidos SA?"));
                Assert.AreEqual("61", Host.Read("Key"));
                Assert.AreEqual("OK", Host.Read("Carpeta"));
                Assert.AreEqual("51", Host.Read("IdAgente"));
            }
        }

        [Test]
        public void ComprasAfipElGlifoDeDescargaCorreAlphaQRYAbreElReporte()
        {
            // AlphaQR.exe is installed beside the program; here the program runs in the test host.
            string alphaQR = Path.Combine(Application.StartupPath, "AlphaQR.exe");
            // Copied only once, since Application.StartupPath is the test host's folder rather
            // than the build output.
            if (!File.Exists(alphaQR))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlphaQR.exe"), alphaQR);
            CargarComprasAfip();
            Host.Write("Entidad=comprasafip", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                Usuario.ClickCelda(Grilla(form), "colcolDescargar", 0);
                // Neither a process failure message nor a launch error message may appear.
                Assert.IsEmpty(Dialogs.Shown.Where(m => m.StartsWith("El proceso") || m.StartsWith("Error al ejecutar")));
                Form reporte = Application.OpenForms.OfType<frmCrystalReporte>().Single();
                // Pumping lets the report form finish loading before its text is read.
                Host.Pump();
                string texto = reporte.Controls.Find("ReportText", true).Single().Text;
                var documento = (CrystalDecisions.CrystalReports.Engine.ReportDocument)Host.Field<CrystalDecisions.Windows.Forms.CrystalReportViewer>(reporte, "crystalReportViewer1").ReportSource;
                reporte.Close();
                // Closing the report form is expected to unload its document, which is checked
                // after Close through IsLoaded.
                Assert.IsFalse(documento.IsLoaded);
                // The report text must name the .rpt file, the @N_AsientoGlobal parameter and the
                // voucher id 61.
                StringAssert.Contains("Ver_FC_A_ARCA.rpt", texto);
                StringAssert.Contains("@N_AsientoGlobal", texto);
                StringAssert.Contains("61", texto);
            }
        }

        [Test]
        public void ExportarEscribeLaGrillaEnUnXlsNuevoBajoDocumentos()
        {
            Db.Exec("INSERT INTO agentes (generadorid, id_rol, nombre, documento_numero) VALUES (71, 2, 'Ferreteria Lopez', '1')");
            Host.Write("Entidad=clientes", "Empresa=1");
            // The export creates a new subfolder under Documents, found by comparing the folder
            // list before and after the click.
            string documentos = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var antes = Directory.GetDirectories(documentos);
            using (Form1 form = Host.Open())
                Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "simpleButton2").PerformClick();
            string carpeta = Directory.GetDirectories(documentos).Except(antes).Single();
            string archivo = Directory.GetFiles(carpeta).Single();
            StringAssert.StartsWith("Detalle_Busqueda_", Path.GetFileName(archivo));
            // HSSFWorkbook reads the legacy .xls format, where row 0 holds the caption and row 1
            // the data.
            using (var libro = new NPOI.HSSF.UserModel.HSSFWorkbook(File.OpenRead(archivo)))
            {
                var hoja = libro.GetSheetAt(0);
                Assert.AreEqual("Nombre", hoja.GetRow(0).GetCell(0).StringCellValue);
                Assert.AreEqual("Ferreteria Lopez", hoja.GetRow(1).GetCell(0).StringCellValue);
            }
            // Deleting the export keeps later runs' before-and-after comparison down to one new
            // folder.
            Directory.Delete(carpeta, true);
        }
    }
}
