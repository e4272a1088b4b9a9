/*
 * These tests drive the program's web-backed lists and imports end to end. SetUp resets the
 * database, starts capturing dialogs, deletes the cached S4 token from the registry and seeds the
 * company's web access row and two customs brokers. Each test then calls Servicios to start the
 * web services with a JSON dataset built around Cuit. It passes arguments with Host.Write, opens
 * Form1 and inspects its grid. It then checks the key returned through Host.Read, the rows written
 * (via Db.Scalar) and the messages captured in Dialogs.Shown. WebServices is stopped once, after
 * all tests.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Win32;
using NUnit.Framework;

namespace Busqueda_Avanzada.Tests
{
    /// <summary>
    /// The lists and imports that call the web services (S4 folders and importers, AFIP purchase
    /// vouchers, customs dispatches and PostMaria cover sheets), against the web services stand-in.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class WebTests
    {
        /// <summary>
        /// The company CUIT appears in datosaccesoweb, the S4 user's EmpresaId, the folders,
        /// importers and AFIP vouchers, and the registry section name, so changing it here keeps
        /// all of them matched.
        /// </summary>
        const string Cuit = "30711111119";

        [SetUp]
        public void SetUp()
        {
            Db.Reset();
            Dialogs.Start();
            // The false argument makes a missing key no error. Without this delete, a token cached
            // by an earlier test, including the rejected one the token test plants, would carry
            // into the next test and skip the login.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\VB and VBA Program Settings\Sistema_Contable\ServicioS4_" + Cuit, false);
            // The company's web access: S4 user, CUIT and AFIP code; UsaAlphaDespachos 1.
            Db.Exec("INSERT INTO datosaccesoweb (id_empresa, empresaid, username, password, proyecto, usaalphadespachos, cuitempresas4, codigoverificador) " +
                    "VALUES (1, 'E-1', 'operador', 'clave', 'S4', 1, '" + Cuit + "', '4821');" +
                    "INSERT INTO despachantes (nombre, cuit) VALUES ('Perez Juan', '20333333331'), ('Gomez Ana', '27444444442');");
        }

        [OneTimeTearDown]
        public void Detener()
        {
            WebServices.Stop();
        }

        /// <summary>
        /// Returns local time that many hours ago, without a zone, in the same format the JSON
        /// dates use; fractions count, so Fecha(63.5) is 63 hours 30 minutes back.
        /// </summary>
        static string Fecha(double horasAtras)
        {
            return DateTime.Now.AddHours(-horasAtras).ToString("yyyy-MM-ddTHH:mm:ss");
        }

        /// <summary>The stand-in's data: users, S4 folders and importers, AFIP vouchers, dispatches, cover sheets.</summary>
        static void Servicios(string importadores = null)
        {
            // The JSON is written with single quotes that the final Replace turns into double
            // quotes, so no value may contain an apostrophe. Dates relative to now keep the window
            // checks independent of when tests run: c1 (modified 50 hours ago) is inside the
            // roughly 62 hour window, c2 (63.5) is outside, c3 was created in 2021 and c4 belongs
            // to another company. A non-null importadores replaces the whole importers array.
            WebServices.Start((@"{
  'usuarios': [
    { 'UserName': 'operador', 'Password': 'clave', 'Proyecto': 'S4', 'EmpresaId': '" + Cuit + @"' },
    { 'UserName': 'usuario@empresa.example', 'Password': 'YOUR_PASSWORD' } ],
  'carpetas': [
    { 'Id': 'c1', 'EmpresaId': '" + Cuit + @"', 'Carpeta': 'IM-60', 'CuitImportador': '30722222228', 'VuestraReferencia': 'PO-1',
      'FechaCreacion': '" + Fecha(100) + @"', 'FechaModificacion': '" + Fecha(50) + @"' },
    { 'Id': 'c2', 'EmpresaId': '" + Cuit + @"', 'Carpeta': 'IM-63', 'CuitImportador': '30722222228', 'VuestraReferencia': 'PO-2',
      'FechaCreacion': '" + Fecha(100) + @"', 'FechaModificacion': '" + Fecha(63.5) + @"' },
    { 'Id': 'c3', 'EmpresaId': '" + Cuit + @"', 'Carpeta': 'IM-2021', 'CuitImportador': '30722222228',
      'FechaCreacion': '2021-01-10T00:00:00', 'FechaModificacion': '" + Fecha(1) + @"' },
    { 'Id': 'c4', 'EmpresaId': '30799999990', 'Carpeta': 'OTRA', 'CuitImportador': '30722222228',
      'FechaCreacion': '" + Fecha(10) + @"', 'FechaModificacion': '" + Fecha(1) + @"' } ],
  'importadores': " + (importadores ?? @"[
    { 'EmpresaId': '" + Cuit + @"', 'Nombre': 'Importadora del Sur SA', 'CUIT': '30722222228', 'Localidad': 'Garin', 'CodigoPostal': '1619' },
    { 'EmpresaId': '" + Cuit + @"', 'Nombre': 'Importadora del Sur (sucursal)', 'CUIT': '30722222228' },
    { 'EmpresaId': '" + Cuit + @"', 'Nombre': 'Sin CUIT SA' } ]") + @",
  'comprobantesAfip': [ { 'Cuit': '" + Cuit + @"', 'CodigoVerificador': '4821', 'Comprobantes': [
    { 'IdConsulta': 1, 'CuitConsulta': " + Cuit + @", 'Fecha': '2024-06-03', 'Tipo': 1, 'PuntoVenta': 3, 'NumeroDesde': 1523, 'NumeroHasta': 1523,
      'CodigoAutorizacion': '74231234567890', 'TipoDocumentoEmisor': 80, 'NumeroDocumentoEmisor': 30755555553,
      'DenominacionReceptor': 'Transportes Rapidos SA', 'TipoCambio': 1, 'Moneda': '$', 'ImporteNetoGravado': 100, 'ImporteNetoNoGravado': 0,
      'ImporteExento': 0, 'OtrosTributos': 0, 'ImporteIVA': 21, 'ImporteOp': 121 } ] } ],
  'despachos': [
    { 'NroDespacho': '24001IC04000010A', 'CuitDespachante': '20333333331', 'CuitImpoExpo': '30722222228', 'IdentificadorPropio': 'IM-60',
      'Destinacion': 'IC04', 'DivisaFOB': 'DOL', 'MontoFOB': 1000, 'FechaOficializacion': '2024-06-01T00:00:00' },
    { 'NroDespacho': '24001IC04000011B', 'CuitDespachante': '27444444442', 'CuitImpoExpo': '30722222228', 'IdentificadorPropio': 'IM-61' },
    { 'NroDespacho': '24001IC04000012C', 'CuitDespachante': '20333333331', 'CuitImpoExpo': '30799999990', 'IdentificadorPropio': 'IM-60' } ],
  'caratulasPostMaria': [ { 'NroDespacho': '24001IC04000010A', 'IdentificadorPropio': 'IM-60', 'FechaOficializacion': '2024-06-01T00:00:00' } ]
}").Replace('\'', '"'));
        }

        [Test]
        public void DespachosWebDeLaCarpetaSeGuardanAlElegirYRecargarQuitaLaCarpeta()
        {
            Servicios();
            Host.Write("Entidad=despachos", "Empresa=1", "Carpeta=IM-60", "CuitImpoExpo=30722222228");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                // Only 10A matches both the folder and the importer: 11B has another folder and
                // 12C, though tagged IM-60, has another importer CUIT.
                CollectionAssert.AreEqual(new[] { "24001IC04000010A" }, Host.Columna(vista, "NroDespacho"));
                Assert.AreEqual("CARPETA", vista.Columns["IdentificadorPropio"].Caption);
                Assert.IsFalse(vista.Columns["CuitDespachante"].Visible);

                Host.Field<Control>(form, "simpleButton1").Select();
                Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "simpleButton1").PerformClick();
                // The button reloads without the folder filter, so both dispatches for importer
                // 30722222228 come back, in no fixed order.
                CollectionAssert.AreEquivalent(new[] { "24001IC04000010A", "24001IC04000011B" }, Host.Columna(vista, "NroDespacho"));

                // The row handle is taken as the value's position in Host.Columna's list.
                vista.FocusedRowHandle = Array.IndexOf(Host.Columna(vista, "NroDespacho"), "24001IC04000010A");
                Usuario.Enter(form);
            }
            Assert.AreEqual("24001IC04000010A", Host.Read("Key"));
            // Choosing the row both returns its number and stores the dispatch with its folder,
            // plus exactly one matching cover sheet.
            Assert.AreEqual("IM-60", Db.Scalar("SELECT identificadorpropio FROM despachos_descargados WHERE nrodespacho = '24001IC04000010A'"));
            Assert.AreEqual("1", Db.Scalar("SELECT count(*) FROM caratulas_postmaria WHERE nrodespacho = '24001IC04000010A'"));
        }

        [Test]
        public void DespachosWebSinResultadosNombranLoBuscado()
        {
            Servicios();
            Host.Write("Entidad=despachos", "Empresa=1", "Carpeta=IM-99", "CuitImpoExpo=30722222228");
            using (Form1 form = Host.Open())
                Assert.AreEqual(0, Host.Vista(form).RowCount);
            // Single requires exactly one such message. It must list the CUITs of both seeded
            // brokers as well as the searched importer and folder.
            string aviso = Dialogs.Shown.Single(m => m.StartsWith("No se encontro informacion"));
            StringAssert.Contains("20333333331", aviso);
            StringAssert.Contains("27444444442", aviso);
            StringAssert.Contains("Cuit Importador/Exportador: 30722222228", aviso);
            StringAssert.Contains("Carpeta: IM-99", aviso);
        }

        [Test]
        public void CarpetasS4SeListanYElegirGuardaLaCarpetaYEscribeLasRecientes()
        {
            Servicios();
            Host.Write("Entidad=carpetas", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                // Created on or after 01/05/2022, of this company only.
                CollectionAssert.AreEquivalent(new[] { "IM-60", "IM-63" }, Host.Columna(vista, "Carpeta"));
                Assert.IsFalse(vista.Columns["EmpresaId"].Visible);
                vista.FocusedRowHandle = Array.IndexOf(Host.Columna(vista, "Carpeta"), "IM-63");
                Usuario.Enter(form);
            }
            Assert.AreEqual("IM-63", Host.Read("Key"));
            // Only the folder modified within the window (about 62 hours) is written locally.
            Assert.AreEqual("IM-60", Db.Scalar("SELECT string_agg(carpeta, ',') FROM caratulas_s4"));
            // string_agg joins all rows, so any second folder in either table would change the
            // result.
            Assert.AreEqual("IM-60", Db.Scalar("SELECT string_agg(carpeta, ',') FROM carpetas"));
        }

        [Test]
        public void DescargarCarpetasEscribeLasRecientesUnaSolaVez()
        {
            Servicios();
            Host.Write("Entidad=carpetas", "Empresa=1");
            // Each pass opens a fresh form and downloads again; the counts below stay at 1 only if
            // the second download adds nothing.
            for (int vez = 0; vez < 2; vez++)
                using (Form1 form = Host.Open())
                    Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "sbDescargarCarpetas").PerformClick();
            Assert.That(Dialogs.Shown, Has.Member("Descarga Exitosa"));
            Assert.AreEqual("1", Db.Scalar("SELECT count(*) FROM carpetas WHERE carpeta = 'IM-60'"));
            Assert.AreEqual("1", Db.Scalar("SELECT count(*) FROM caratulas_s4"));
        }

        [Test]
        public void ElTokenS4SeReusaDentroDe25HorasSeRenuevaVencidoYSeBorraCon401()
        {
            Servicios();
            // Same section name as the key deleted in SetUp.
            string seccion = "ServicioS4_" + Cuit;
            Host.Write("Entidad=carpetas", "Empresa=1");
            using (Form1 form = Host.Open())
                Assert.AreEqual(2, Host.Vista(form).RowCount);
            string token = LeerToken(seccion, "TokenS4");
            Assert.IsNotEmpty(token);

            // Within 25 hours the cached token is used as it is: a rejected one gives 401, which
            // clears the cache and reaches the caller.
            GuardarToken(seccion, "token-rechazado", DateTime.Now.AddHours(-24));
            // A bare Form1 is built so that Host.Call can run its loading methods by name, letting
            // the exception reach the test.
            using (Form1 form = new Form1())
            {
                object acceso = Host.Call(form, "CargarDatosAccesoWeb", 1);
                var error = Assert.Throws<WebException>(() => Host.Call(form, "CargarCarpetasS4", acceso, false));
                // The WebException carries the HTTP response, whose status must be 401.
                Assert.AreEqual(HttpStatusCode.Unauthorized, ((HttpWebResponse)error.Response).StatusCode);
            }
            // Both values are left as empty strings rather than removed, which LeerToken's cast
            // relies on.
            Assert.AreEqual("", LeerToken(seccion, "TokenS4"));
            Assert.AreEqual("", LeerToken(seccion, "DateToken"));

            // After 25 hours it logs in again and caches the new token.
            GuardarToken(seccion, "token-rechazado", DateTime.Now.AddHours(-26));
            // With a 26 hour old date, the test expects a fresh login and a new token in place of
            // the planted one.
            using (Form1 form = Host.Open())
                Assert.AreEqual(2, Host.Vista(form).RowCount);
            Assert.AreNotEqual("token-rechazado", LeerToken(seccion, "TokenS4"));
        }

        static string LeerToken(string seccion, string nombre)
        {
            // The section must already exist; OpenSubKey returns null otherwise and the GetValue
            // call would throw.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\VB and VBA Program Settings\Sistema_Contable\" + seccion))
                return (string)key.GetValue(nombre);
        }

        static void GuardarToken(string seccion, string token, DateTime cuando)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\VB and VBA Program Settings\Sistema_Contable\" + seccion))
            {
                key.SetValue("TokenS4", token);
                // The date is written with the current culture's default DateTime format.
                key.SetValue("DateToken", cuando.ToString());
            }
        }

        [Test]
        public void ImportarClientesS4CreaLosQueFaltanUnaVezPorCuit()
        {
            Servicios();
            Host.Write("Entidad=importclientess4", "Empresa=1");
            // Opening the form with this entity runs the import; the form is disposed straight
            // away.
            using (Form1 form = Host.Open()) { }
            // Two entries share a CUIT (the first one wins) and one has none (skipped).
            Assert.That(Dialogs.Shown, Has.Member("La cantidad de Clientes ingresados fue 1"));
            // Only the first entry for CUIT 30722222228 becomes an agent with id_rol 2, carrying
            // its city and postal code; the entry without a CUIT is skipped.
            Assert.AreEqual("Importadora del Sur SA|Garin|1619", Db.Scalar("SELECT nombre || '|' || ciudad || '|' || codigo_postal FROM agentes WHERE id_rol = 2"));

            // Cleared so the count message below can only come from the second download.
            Dialogs.Shown.Clear();
            Host.Write("Entidad=clientes", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                CollectionAssert.AreEqual(new[] { "Importadora del Sur SA" }, Host.Columna(Host.Vista(form), "Nombre"));
                Host.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdDescargarClientes").PerformClick();
            }
            // The importer's CUIT already exists, so downloading again adds no client.
            Assert.That(Dialogs.Shown, Has.Member("La cantidad de Clientes ingresados fue 0"));
        }

        [Test]
        public void ComprasAfipWebInsertaLosComprobantesDeLaEmpresaYLosLista()
        {
            Servicios();
            // The supplier's document is stored with dashes, while the voucher's
            // NumeroDocumentoEmisor has none; the listing is expected to still link them, giving
            // idAgente 51.
            Db.Exec("INSERT INTO agentes (generadorid, id_rol, nombre, documento_numero) VALUES (51, 5, 'Transportes Rapidos SA', '30-75555555-3')");
            Host.Write("Entidad=comprasafipweb", "Empresa=1");
            using (Form1 form = Host.Open())
            {
                GridView vista = Host.Vista(form);
                // Voucher Tipo 1 is shown as FACTURA A.
                CollectionAssert.AreEqual(new[] { "FACTURA A" }, Host.Columna(vista, "Tipo"));
                Assert.AreEqual("51", Convert.ToString(vista.GetRowCellValue(0, vista.Columns["idAgente"])));
            }
            // cuitconsulta is compared unquoted, as a number, matching the numeric CuitConsulta in
            // the JSON.
            Assert.AreEqual("1", Db.Scalar("SELECT count(*) FROM afipscrap_comprobantes WHERE cuitconsulta = " + Cuit));
        }
    }
}
