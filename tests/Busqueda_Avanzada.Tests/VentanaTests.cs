/*
 * Checks the window's start-up and the settings it shares with the host through the registry: the
 * entity label, the configuration-file fallback when CS is missing, and the column-filter checkbox
 * that persists between windows.
 */
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Win32;
using NUnit.Framework;

namespace Busqueda_Avanzada.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class VentanaTests
    {
        [SetUp]
        public void SetUp()
        {
            // Only the message-box answerer is restarted, because these tests seed no rows.
            Dialogs.Start();
        }

        [Test]
        public void LaVentanaAbreConLaEntidadDelRegistroEnSuEtiqueta()
        {
            Host.Write("Entidad=Ninguna");
            using (Form1 form = Host.Open())
            {
                Assert.IsTrue(form.Visible);
                Assert.AreEqual("Ninguna", Host.Field<Label>(form, "lblEntidad").Text);
            }
        }

        [Test]
        public void SinCSEnElRegistroLasConexionesSalenDelArchivoDeConfiguracion()
        {
            Host.Write("Entidad=Ninguna");
            // Host.Write always stores CS, so the value is deleted afterwards to test the case
            // where it is absent.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\VB and VBA Program Settings\Sistema_Contable\Busqueda", true))
                key.DeleteValue("CS");
            // Both connection strings fall back to the same configured server and port.
            StringAssert.Contains("Data Source=127.0.0.1,14330", Configuracion.ConnectionString);
            StringAssert.Contains("Data Source=127.0.0.1,14330", Configuracion.ConnectionStringHisto);
        }

        [Test]
        public void ElFiltroDeColumnasSeGuardaYLaProximaVentanaLoLee()
        {
            Host.Write("Entidad=Ninguna", "Autofiltro=True");
            using (Form1 form = Host.Open())
            {
                CheckBox chk = Host.Field<CheckBox>(form, "chkAutoFiltros");
                GridView vista = Host.Field<GridView>(form, "gridView1");
                Assert.IsTrue(chk.Checked);
                Assert.IsTrue(vista.OptionsView.ShowAutoFilterRow);

                // Unchecking writes Autofiltro=False at once and hides the filter row, before the
                // window closes.
                chk.Checked = false;
                Assert.AreEqual("False", Host.Read("Autofiltro"));
                Assert.IsFalse(vista.OptionsView.ShowAutoFilterRow);
            }
            // No Host.Write runs in between, so this window reads the False saved by the first
            // one.
            using (Form1 form = Host.Open())
            {
                Assert.IsFalse(Host.Field<CheckBox>(form, "chkAutoFiltros").Checked);
                Assert.IsFalse(Host.Field<GridView>(form, "gridView1").OptionsView.ShowAutoFilterRow);
            }
        }
    }
}
