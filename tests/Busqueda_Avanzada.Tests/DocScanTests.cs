using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Busqueda_Avanzada.Entities;
using DevExpress.XtraEditors;
using NUnit.Framework;

namespace Busqueda_Avanzada.Tests
{
    /// <summary>
    /// The invoice screen: opened by Form1's "Alpha Doc Scan AI" button, it reads a
    /// PDF invoice through the document-AI stand-in and saves the purchase with its entry.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class DocScanTests
    {
        /// <summary>
        /// The only user matches the datosaccesoweb row that SetUp inserts for company 1, so the
        /// screen's validlogin call succeeds; the extraction route needs only that token.
        /// </summary>
        const string Datos = "{ \"usuarios\": [ { \"UserName\": \"compras.acme\", \"Password\": \"clave-acme\" } ] }";
        /// <summary>
        /// The agent row stores this CUIT as '30-71234567-8'. Because ACME is still expected to be
        /// selected, the screen has to match the two values without regard to dashes.
        /// </summary>
        const string CuitAcme = "30712345678";
        /// <summary>
        /// The frmDocScan is inserted at index 0, ahead of Form1, so TearDown disposes the screen
        /// before the form that opened it.
        /// </summary>
        readonly List<Form> abiertos = new List<Form>();
        readonly List<string> pdfs = new List<string>();

        [OneTimeSetUp]
        public void IniciarServicios()
        {
            WebServices.Start(Datos);
        }

        [OneTimeTearDown]
        public void DetenerServicios()
        {
            WebServices.Stop();
        }

        [SetUp]
        public void SetUp()
        {
            // Only rows 1.1.05 and 5.1.01 of company 1 are imputable accounts for that company,
            // and only role 5 marks suppliers; the first test relies on that to expect exactly two
            // entries in each lookup.
            Db.Reset();
            Db.Exec(@"INSERT INTO cuentas (id_empresa, cuentanumero, cuentanombre, imputable, iva_credito) VALUES
                        (1, '1.1.05', 'IVA Credito Fiscal', true, true),
                        (1, '5', 'Gastos', false, false),
                        (1, '5.1.01', 'Gastos de mantenimiento', true, false),
                        (2, '5.1.01', 'Gastos de otra empresa', true, false);
                      INSERT INTO agentes (id_rol, nombre, documento_numero) VALUES
                        (5, 'ACME INSUMOS SRL', '30-71234567-8'),
                        (5, 'OTRO PROVEEDOR SA', '30-70000000-1'),
                        (2, 'UN CLIENTE SA', '30-79999999-1');
                      -- The document-AI login takes the company's own web access data.
                      INSERT INTO datosaccesoweb (id_empresa, username, password) VALUES (1, 'compras.acme', 'clave-acme');");
            Host.Write("Entidad=proveedores", "Empresa=1");
            Dialogs.Start();
        }

        [TearDown]
        public void TearDown()
        {
            foreach (Form form in abiertos) form.Dispose();
            abiertos.Clear();
            foreach (string pdf in pdfs)
            {
                // The cache file goes first, because ArchivoCache hashes the PDF's bytes and
                // cannot do that once the PDF is deleted.
                File.Delete(ArchivoCache(pdf));
                File.Delete(pdf);
            }
            pdfs.Clear();
        }

        // ------------------------------------------------------------------ jobs

        [Test]
        public void ElBotonAbreLaPantallaYAbrirLeeLaFacturaYLuegoSuCache()
        {
            frmDocScan pantalla = AbrirDesdeElBoton();
            // The non-imputable account '5', company 2's account and the role-2 client are left
            // out of the lookups.
            CollectionAssert.AreEqual(new[] { "IVA Credito Fiscal", "Gastos de mantenimiento" }, Textos(Host.Field<LookUpEdit>(pantalla, "lueCuentaContable")));
            CollectionAssert.AreEqual(new[] { "ACME INSUMOS SRL", "OTRO PROVEEDOR SA" }, Textos(Host.Field<LookUpEdit>(pantalla, "lueAgente")));

            string pdf = FacturaPdf(CuitAcme);
            Abrir(pantalla, pdf);

            PictureBox pagina = Host.Field<PictureBox>(pantalla, "picFactura");
            // The first page is shown at 2000 by 2500 pixels; button2 has to swap width and
            // height, which is a quarter turn.
            Assert.AreEqual(new Size(2000, 2500), pagina.Image.Size);
            Host.Field<Button>(pantalla, "button2").PerformClick();
            Assert.AreEqual(new Size(2500, 2000), pagina.Image.Size);
            Assert.IsTrue(Host.Field<PictureBox>(pantalla, "pbInformaciondetectada").Visible);
            AssertCamposDeAcme(pantalla);
            // The issuer CUIT matches an existing supplier, so the new-supplier button stays
            // hidden.
            Assert.IsFalse(Host.Field<Button>(pantalla, "btNuevoProveedor").Visible);

            // Without the service, the same file is read from the cache under Documentos/.
            FileAssert.Exists(ArchivoCache(pdf));
            // With the service stopped, a second read can only be filled from the cache file
            // written by the first read.
            WebServices.Stop();
            try
            {
                // The CUIT box is cleared first so that AssertCamposDeAcme can only pass if the
                // second read fills the controls again.
                Host.Field<TextEdit>(pantalla, "txCuitEmisor").Text = "";
                Abrir(pantalla, pdf);
                // No dialog may appear, so no failed call to the stopped service is reported.
                CollectionAssert.IsEmpty(Dialogs.Shown);
                AssertCamposDeAcme(pantalla);
            }
            finally
            {
                // Restarted in finally so that the later tests still have the service even when an
                // assertion here fails.
                WebServices.Start(Datos);
            }
        }

        [Test]
        public void NuevoProveedorDaDeAltaAlEmisorDesconocidoYLoSelecciona()
        {
            frmDocScan pantalla = AbrirDesdeElBoton();
            // This CUIT matches no agent, so no supplier is selected and the new-supplier button
            // is shown.
            Abrir(pantalla, FacturaPdf("30-55555555-5"));
            Button nuevo = Host.Field<Button>(pantalla, "btNuevoProveedor");
            Assert.IsTrue(nuevo.Visible);
            Assert.IsNull(Host.Field<LookUpEdit>(pantalla, "lueAgente").EditValue);

            Dialogs.Shown.Clear();
            nuevo.PerformClick();

            // The message shows the CUIT without its dashes, the same form in which it is stored.
            StringAssert.Contains("(CUIT 30555555555)", string.Join("\n", Dialogs.Shown));
            // The new supplier is stored with role 5, the digits-only CUIT and the issuer name
            // from the PDF, and it becomes the lookup's selection through its generadorid.
            string id = Db.Scalar("SELECT generadorid FROM agentes WHERE id_rol = 5 AND documento_numero = '30555555555' AND nombre = 'ACME INSUMOS SRL'");
            Assert.AreEqual(id, Convert.ToString(Host.Field<LookUpEdit>(pantalla, "lueAgente").EditValue));
            Assert.AreEqual("ACME INSUMOS SRL", Host.Field<LookUpEdit>(pantalla, "lueAgente").Text);
            Assert.IsFalse(nuevo.Visible);
        }

        [Test]
        public void GrabarGuardaLaCompraConSuAsientoYNoAceptaElMismoComprobanteDosVeces()
        {
            frmDocScan pantalla = AbrirDesdeElBoton();
            Abrir(pantalla, FacturaPdf(CuitAcme));
            ElegirCuenta(pantalla, "Gastos de mantenimiento");

            Grabar(pantalla);

            CollectionAssert.Contains(Dialogs.Shown, "Grabacion Exitosa");
            // The fiscal number joins the letter, the 5-digit point of sale and the 8-digit
            // number: "A" + "00003" + "00000123" = A0000300000123. The date is the invoice date
            // from the PDF.
            Assert.AreEqual("1|1|A|00003|123|A0000300000123|1210.00|2024-03-15",
                Db.Scalar(@"SELECT h.id_empresa || '|' || h.idcomprobante || '|' || h.n_comprobante_letra || '|' || h.n_comprobante_sucursal
                              || '|' || h.n_comprobante || '|' || h.n_comprobantefiscal || '|' || h.total || '|' || h.fechaasiento::date
                            FROM compras_header h JOIN agentes a ON a.generadorid = h.id_agente_asiento AND a.nombre = 'ACME INSUMOS SRL'"));
            // One detail line: the 1000.00 net amount with 210.00 of VAT.
            Assert.AreEqual("Gastos de mantenimiento|1000.00|210.00",
                Db.Scalar("SELECT string_agg(c.cuentanombre || '|' || d.subtotal || '|' || d.iva_gral_orig, ',') FROM compras_detail d JOIN cuentas c ON c.generadorid = d.id_cuenta"));
            // One entry and one stock voucher, with debit and credit each equal to the 1210.00
            // total.
            Assert.AreEqual("1|1|1210.00|1210.00", Asientos());

            Grabar(pantalla);

            // Saving the same voucher a second time is refused, and the header count and the entry
            // totals stay as they were.
            CollectionAssert.Contains(Dialogs.Shown, "Ya existe un comprobante cargado con esos datos.");
            Assert.AreEqual("1", Db.Scalar("SELECT count(*) FROM compras_header"));
            Assert.AreEqual("1|1|1210.00|1210.00", Asientos());
        }

        // ------------------------------------------------------------------ rules

        [TestCase("FACTURA", "A", "Factura A")]
        [TestCase("NOTA DE CREDITO", "Factura B", "Nota de Credito B")]
        [TestCase("Nota de debito", "c", "Nota de Debito C")]
        [TestCase("NOTA DE CREDITO", "M", "Otro")]
        [TestCase("FACTURA", "", "Otro")]
        public void ElTipoDeDocumentoSeSugiereDeLaNotaYLaLetra(string nota, string letra, string esperado)
        {
            frmDocScan pantalla = Pantalla();
            ComboBoxEdit tipo = Host.Field<ComboBoxEdit>(pantalla, "cbTipoDocumento");
            // Preset to "Otro", so the M and empty-letter cases pass whether the method sets
            // "Otro" or leaves the text alone.
            tipo.Text = "Otro";
            // The letter can be a bare letter, a phrase ending in it ("Factura B"), or lower case;
            // only A, B and C give a type.
            Host.Call(pantalla, "SugerirTipoDeDocumento", nota, letra);
            Assert.AreEqual(esperado, tipo.Text);
        }

        [Test]
        public void ElPuntoDeVentaYElNumeroSeMuestranConCerosALaIzquierda()
        {
            frmDocScan pantalla = Pantalla();
            TextEdit puntoDeVenta = Host.Field<TextEdit>(pantalla, "txPuntoVenta");
            TextEdit numero = Host.Field<TextEdit>(pantalla, "txNumero");
            // The AI gives point of sale "3" and number "123" without padding.
            Leer(pantalla, Factura(CuitAcme, 1000, 210, 0));

            // An edit of the point of sale is rewritten from the AI values.
            puntoDeVenta.Text = "7";
            // Typing "7" does not stick: the control is rewritten from the stored AI value,
            // zero-padded to 5 digits.
            Assert.AreEqual("00003", puntoDeVenta.Text);

            FacturaResponse sinNumeros = Factura(CuitAcme, 1000, 210, 0);
            sinNumeros.FacturaContable.PuntoDeVenta = "A-1";
            sinNumeros.FacturaContable.NumeroFactura = "S/N";
            Leer(pantalla, sinNumeros);
            // Values that are not numbers are shown as given, without padding.
            Assert.AreEqual("A-1", puntoDeVenta.Text);
            Assert.AreEqual("S/N", numero.Text);
        }

        [Test]
        public void SinProveedorOSinCuentaGrabarAvisaSinPreguntarNiGrabar()
        {
            frmDocScan pantalla = Pantalla();
            // The unknown CUIT leaves the supplier empty, which is the first check to fail.
            Leer(pantalla, Factura("30-55555555-5", 1000, 210, 0));
            Grabar(pantalla);
            // The comparison is exact, so only the warning is shown: no confirmation question
            // comes before it.
            CollectionAssert.AreEqual(new[] { "Debe seleccionar el Agente/Proveedor." }, Dialogs.Shown);

            LookUpEdit agente = Host.Field<LookUpEdit>(pantalla, "lueAgente");
            agente.SelectedIndex = agente.FindStringExact("OTRO PROVEEDOR SA");
            Grabar(pantalla);
            CollectionAssert.AreEqual(new[] { "Debe seleccionar la Cuenta Contable." }, Dialogs.Shown);
            // Neither failed attempt wrote a header.
            Assert.AreEqual("0", Db.Scalar("SELECT count(*) FROM compras_header"));
        }

        [Test]
        public void SeGrabaUnDetallePorCadaTasaConImporte()
        {
            frmDocScan pantalla = Pantalla();
            // Net 1000 with 210 of 21% VAT, plus 500 not taxed: two rates with amounts, so two
            // detail lines.
            Leer(pantalla, Factura(CuitAcme, 1000, 210, 500));
            ElegirCuenta(pantalla, "Gastos de mantenimiento");
            Grabar(pantalla);

            CollectionAssert.Contains(Dialogs.Shown, "Grabacion Exitosa");
            // Ordered by generadorid, the 1000.00 line with its VAT comes first and the 500.00
            // line without VAT second.
            Assert.AreEqual("1000.00|210.00,500.00|0.00",
                Db.Scalar("SELECT string_agg(subtotal || '|' || iva_gral_orig, ',' ORDER BY generadorid) FROM compras_detail"));
            // Entry total 1710.00 = 1000 + 210 + 500, the same on the debit and credit sides.
            Assert.AreEqual("1|1|1710.00|1710.00", Asientos());
        }

        [Test]
        public void CadaControlQueFallaMuestraSuMensajeYNoDejaNadaGrabado()
        {
            frmDocScan pantalla = Pantalla();
            // The account is chosen once and serves all three failing saves that follow.
            ElegirCuenta(pantalla, "Gastos de mantenimiento");

            // Closed month: the procedure's message, before anything is written.
            Db.Exec("INSERT INTO cierres_mensuales VALUES (1, 38, 2024, 3);");
            // The invoice date 15/03/2024 falls in the closed 03/2024 period named by the message.
            Leer(pantalla, Factura(CuitAcme, 1000, 210, 0));
            Grabar(pantalla);
            StringAssert.Contains("El mes 03/2024 del módulo 38 está cerrado.", string.Join("\n", Dialogs.Shown));
            AssertNadaGrabado();
            Db.Exec("DELETE FROM cierres_mensuales;");

            // No amounts: the header was written, then rolled back.
            Leer(pantalla, Factura(CuitAcme, 0, 0, 0));
            Grabar(pantalla);
            CollectionAssert.Contains(Dialogs.Shown, "El comprobante no tiene importes para generar el detalle.");
            // The header had already been written when the amount check failed, so this proves it
            // was rolled back.
            AssertNadaGrabado();

            // VAT without a VAT credit account: header and line written, entry refused, rolled back.
            Db.Exec("UPDATE cuentas SET iva_credito = false;");
            Leer(pantalla, Factura(CuitAcme, 1000, 210, 0));
            Grabar(pantalla);
            CollectionAssert.Contains(Dialogs.Shown, "No se pudo generar el asiento/comprobante de stock.");
            AssertNadaGrabado();
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>Form1 as the host opens it, then its "Alpha Doc Scan AI" button.</summary>
        frmDocScan AbrirDesdeElBoton()
        {
            // Form1 is added first; the screen found below is then inserted ahead of it.
            abiertos.Add(Host.Open());
            Host.Field<SimpleButton>(abiertos[0], "simpleButton3").PerformClick();
            // The click's work, including showing the new form, is only finished once pending
            // messages are pumped.
            Host.Pump();
            foreach (Form form in Application.OpenForms)
                if (form is frmDocScan pantalla)
                {
                    abiertos.Insert(0, pantalla);
                    return pantalla;
                }
            // Fails the test when no frmDocScan is among the open forms after the click.
            throw new AssertionException("the button opened no frmDocScan");
        }

        frmDocScan Pantalla()
        {
            // Built directly, without Form1 or its button.
            var pantalla = new frmDocScan("1");
            abiertos.Add(pantalla);
            pantalla.Show();
            Host.Pump();
            return pantalla;
        }

        /// <summary>"Abrir", then the path typed into the file dialog and its Open button pressed.</summary>
        static void Abrir(frmDocScan pantalla, string pdf)
        {
            // btProcesar shows a modal file dialog and PerformClick does not return until it
            // closes, so this timer's ticks, running inside the dialog's message loop, are what
            // fill in and accept the dialog.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Iterates over a copy because accepting the dialog can close a form while the
                    // loop is running.
                    foreach (Form form in new List<Form>(FormulariosAbiertos()))
                    {
                        // The dialog's window is a form whose type is nested in CommonDialog;
                        // hidden ones are skipped.
                        if (form.GetType().DeclaringType != typeof(CommonDialog) || !form.Visible) continue;
                        // Stopped before the click so that no later tick acts on the dialog again.
                        timer.Stop();
                        // The window's owner field holds the dialog object, whose file-name box
                        // and Open button are private fields.
                        object dialogo = Campo(form, "owner");
                        ((ComboBox)Campo(dialogo, "fileNameComboBox")).Text = pdf;
                        ((Button)Campo(dialogo, "openSaveButton")).PerformClick();
                    }
                };
                timer.Start();
                Host.Field<Button>(pantalla, "btProcesar").PerformClick();
            }
            Host.Pump();
        }

        /// <summary>What btnAbrir does once the AI result is in.</summary>
        static void Leer(frmDocScan pantalla, FacturaResponse factura)
        {
            // The private FcIdentificadoIA field is set first so that a later save works from this
            // result, as it would after a real read.
            typeof(frmDocScan).GetField("FcIdentificadoIA", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pantalla, factura);
            Host.Call(pantalla, "LlenarControlesFactura", factura);
        }

        static void Grabar(frmDocScan pantalla)
        {
            // Cleared so that assertions see only the messages of this save.
            Dialogs.Shown.Clear();
            Host.Field<Button>(pantalla, "btRawJson").PerformClick();
        }

        static void ElegirCuenta(frmDocScan pantalla, string nombre)
        {
            LookUpEdit cuenta = Host.Field<LookUpEdit>(pantalla, "lueCuentaContable");
            // FindStringExact gives -1 for a name not in the list, which leaves nothing selected.
            cuenta.SelectedIndex = cuenta.FindStringExact(nombre);
        }

        static void AssertCamposDeAcme(frmDocScan pantalla)
        {
            Assert.AreEqual("00003", Host.Field<TextEdit>(pantalla, "txPuntoVenta").Text);
            Assert.AreEqual("0000000123", Host.Field<TextEdit>(pantalla, "txNumero").Text);
            Assert.AreEqual("15/03/2024", Host.Field<TextEdit>(pantalla, "txFecha").Text);
            Assert.AreEqual(CuitAcme, Host.Field<TextEdit>(pantalla, "txCuitEmisor").Text);
            Assert.AreEqual("MI EMPRESA SA", Host.Field<TextEdit>(pantalla, "txNombreReceptor").Text);
            // N2 follows the current culture, so the expected text is built the same way the
            // control's text is.
            Assert.AreEqual(1210m.ToString("N2"), Host.Field<TextEdit>(pantalla, "txTotalFactura").Text);
            Assert.AreEqual(210m.ToString("N2"), Host.Field<TextEdit>(pantalla, "txIVA").Text);
            Assert.AreEqual("Factura A", Host.Field<ComboBoxEdit>(pantalla, "cbTipoDocumento").Text);
            Assert.AreEqual("ACME INSUMOS SRL", Host.Field<LookUpEdit>(pantalla, "lueAgente").Text);
        }

        static void AssertNadaGrabado()
        {
            // Counts of headers, detail lines, entries and stock vouchers; all four must be zero.
            Assert.AreEqual("0|0|0|0", Db.Scalar(@"SELECT (SELECT count(*) FROM compras_header) || '|' || (SELECT count(*) FROM compras_detail)
                                                   || '|' || (SELECT count(*) FROM asientos) || '|' || (SELECT count(*) FROM comprob_stock)"));
        }

        /// <summary>Entries | stock vouchers | total debit | total credit.</summary>
        static string Asientos()
        {
            // The sums run over all entry detail rows, so they add up every entry saved so far.
            return Db.Scalar(@"SELECT (SELECT count(*) FROM asientos) || '|' || (SELECT count(*) FROM comprob_stock)
                               || '|' || sum(debe) || '|' || sum(haber) FROM asientos_detail");
        }

        /// <summary>Where the screen keeps the AI result of a file: Documentos/ beside the program, by SHA-256.</summary>
        static string ArchivoCache(string pdf)
        {
            // The name is the lowercase hex SHA-256 of the PDF's bytes plus ".b64", under
            // Documentos in the program's start-up folder, so it must follow the screen's own
            // naming.
            using (var sha = SHA256.Create())
                return Path.Combine(Application.StartupPath, "Documentos",
                    BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(pdf))).Replace("-", "").ToLowerInvariant() + ".b64");
        }

        static List<string> Textos(ComboBox lista)
        {
            var textos = new List<string>();
            // Each item is compared by its ToString text.
            foreach (object item in lista.Items) textos.Add(item.ToString());
            return textos;
        }

        static FacturaResponse Factura(string cuit, decimal gravado, decimal iva21, decimal noGravado)
        {
            // Subtotal and Total are derived from the three amounts: 1000, 210 and 500 give
            // Subtotal 1500 and Total 1710.
            return new FacturaResponse
            {
                FacturaContable = new FacturaContable
                {
                    NumeroFactura = "123",
                    PuntoDeVenta = "3",
                    FacturaNota = "FACTURA",
                    TipoFactura = "A",
                    CuitEmisor = cuit,
                    EmisorRazonSocial = "ACME INSUMOS SRL",
                    FechaFactura = new DateTime(2024, 3, 15),
                    Totales = new Totales
                    {
                        SubtotalGravadoConIVA = gravado,
                        IVA21 = iva21,
                        SubTotalNoGrabadoConIVA = noGravado,
                        Subtotal = gravado + noGravado,
                        Total = gravado + iva21 + noGravado
                    }
                }
            };
        }

        /// <summary>An AFIP "Factura" A of ACME INSUMOS SRL (issuer CUIT as given) for 1000 + 21% VAT.</summary>
        string FacturaPdf(string cuitEmisor)
        {
            // A unique name in the temp folder; it is listed in pdfs so that TearDown removes it
            // and its cache file.
            string pdf = Path.Combine(Path.GetTempPath(), "docscan-" + Guid.NewGuid().ToString("N") + ".pdf");
            pdfs.Add(pdf);
            // Each line is "size x y text"; y is measured up from the bottom of the page, so the
            // header lines come first and the CAE lines come last.
            File.WriteAllBytes(pdf, Pdf(
                "10 270 800 ORIGINAL",
                "14 40 770 ACME INSUMOS SRL", "22 290 768 A", "16 380 770 FACTURA",
                "8 282 752 COD. 01",
                "9 40 725 Razon Social: ACME INSUMOS SRL", "9 330 725 Punto de Venta: 00003     Comp. Nro: 00000123",
                "9 40 710 Domicilio Comercial: Av. Corrientes 1234 - CABA", "9 330 710 Fecha de Emision: 15/03/2024",
                "9 40 695 Condicion frente al IVA: IVA Responsable Inscripto", "9 330 695 CUIT: " + cuitEmisor,
                "9 330 680 Ingresos Brutos: 901-123456-7",
                "9 330 665 Fecha de Inicio de Actividades: 01/01/2010",
                "9 40 640 Periodo Facturado Desde: 01/03/2024  Hasta: 31/03/2024", "9 350 640 Fecha de Vto. para el pago: 15/04/2024",
                "9 40 615 CUIT: 30799999991", "9 200 615 Apellido y Nombre / Razon Social: MI EMPRESA SA",
                "9 40 600 Condicion frente al IVA: IVA Responsable Inscripto", "9 330 600 Domicilio: Calle Falsa 123 - CABA",
                "9 40 585 Condicion de venta: Contado",
                "9 40 550 Servicio de mantenimiento     1,00     1000,00     21%     1210,00",
                "9 350 300 Importe Neto Gravado: $ 1000,00",
                "9 350 285 IVA 27%: $ 0,00", "9 350 270 IVA 21%: $ 210,00", "9 350 255 IVA 10.5%: $ 0,00",
                "9 350 240 Importe Total: $ 1210,00",
                "9 40 200 CAE N: 74123456789012", "9 330 200 Fecha de Vto. de CAE: 25/03/2024"));
            return pdf;
        }

        /// <summary>A one-page A4 PDF; each line is "size x y text", drawn in Helvetica.</summary>
        static byte[] Pdf(params string[] lineas)
        {
            var contenido = new StringBuilder();
            foreach (string linea in lineas)
            {
                // The split limit of 4 keeps the spaces inside the text part.
                string[] p = linea.Split(new[] { ' ' }, 4);
                // Backslash and both parentheses are escaped because a PDF literal string is
                // delimited by parentheses and uses backslash as its escape.
                contenido.AppendFormat("BT /F1 {0} Tf {1} {2} Td ({3}) Tj ET\n", p[0], p[1], p[2],
                    p[3].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"));
            }
            // The objects are numbered 1 to 5 in array order; the "2 0 R", "3 0 R", "4 0 R" and "5
            // 0 R" references depend on that order.
            string[] objetos =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + contenido.Length + " >>\nstream\n" + contenido + "endstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            // Offsets are taken from the builder's length, which matches the byte count only
            // because every line is ASCII and is written as one byte per character.
            var pdf = new StringBuilder("%PDF-1.4\n");
            var posiciones = new List<int>();
            for (int i = 0; i < objetos.Length; i++)
            {
                // Records the offset of each "n 0 obj" line for the cross-reference table.
                posiciones.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objetos[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // Entry 0 is the head of the free list. Each entry is a 10-digit offset, a 5-digit
            // generation and the n or f flag, and /Size counts the objects plus that entry: 6.
            pdf.Append("xref\n0 ").Append(objetos.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int posicion in posiciones) pdf.Append(posicion.ToString("D10")).Append(" 00000 n \n");
            // startxref gives the byte offset at which the xref table begins.
            pdf.Append("trailer\n<< /Size ").Append(objetos.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        static object Campo(object owner, string name)
        {
            // Walks the base types because a DeclaredOnly, NonPublic lookup does not find private
            // fields declared in a base class.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo campo = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (campo != null) return campo.GetValue(owner);
            }
            // Names both the type and the field when no class in the chain declares it.
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        static IEnumerable<Form> FormulariosAbiertos()
        {
            // Yields the open forms as IEnumerable<Form>, so that Abrir can copy them into a list
            // before iterating.
            foreach (Form form in Application.OpenForms) yield return form;
        }
    }
}
