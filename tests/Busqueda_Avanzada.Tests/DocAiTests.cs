// The demo document screen (frmDocAi): no button opens it any longer, but it stays in the build.
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Busqueda_Avanzada.Tests
{
    /// <summary>
    /// Runs on a single-threaded apartment because Windows Forms controls, and the OLE
    /// drag-and-drop data built in the drop test, need an STA thread.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class DocAiTests
    {
        Form1 padre;
        frmDocAi pantalla;

        /// <summary>
        /// Each test starts from a reset database with dialogs captured, sets Entidad=Ninguna and
        /// Empresa=1, opens Form1 through Host.Open, and shows a new frmDocAi with that form as its
        /// parent.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            Db.Reset();
            Dialogs.Start();
            Host.Write("Entidad=Ninguna", "Empresa=1");
            padre = Host.Open();
            pantalla = new frmDocAi(padre);
            pantalla.Show();
            Host.Pump();
        }

        [TearDown]
        public void TearDown()
        {
            // The screen is disposed before the Form1 it was built with.
            pantalla.Dispose();
            padre.Dispose();
        }

        [Test]
        public void ElContenidoQuedaDebajoDeLaBarraYAlLadoDeLaLista()
        {
            // The content panel must start exactly where the top bar ends and where the side list
            // ends.
            Panel contenido = Host.Field<Panel>(pantalla, "pnlContent");
            Assert.AreEqual(Host.Field<Panel>(pantalla, "pnlTopBar").Bottom, contenido.Top);
            Assert.AreEqual(Host.Field<Panel>(pantalla, "pnlSidebar").Right, contenido.Left);
        }

        [Test]
        public void EnterEnviaCadaPreguntaEscritaSinSalirDelCuadro()
        {
            TextBox chat = Host.Field<TextBox>(pantalla, "txtChat");
            // SelectedText inserts at the caret, so if the box still held "uno" after the first
            // Enter, the second question would reach the dialog as "unodos" and the assertion
            // would fail.
            chat.Select();
            foreach (string pregunta in new[] { "uno", "dos" })
            {
                chat.SelectedText = pregunta;
                Host.Call(chat, "OnKeyDown", new KeyEventArgs(Keys.Return));
            }
            // Takes the text between the first two double quotes of each shown message; the two
            // values must arrive in typing order, one message per Enter.
            CollectionAssert.AreEqual(new[] { "uno", "dos" }, Dialogs.Shown.Select(m => m.Split('"')[1]));
        }

        [Test]
        public void SoltarUnaCarpetaConUnArchivoAgregaSoloElArchivo()
        {
            FlowLayoutPanel lista = Host.Field<FlowLayoutPanel>(pantalla, "flpFiles");
            int antes = lista.Controls.Count;
            string archivo = Path.GetTempFileName();
            // The drop carries the temp directory first and then the file; only the file may add
            // an entry to flpFiles.
            var datos = new DataObject(DataFormats.FileDrop, new[] { Path.GetTempPath(), archivo });
            Host.Call(Host.Field<Panel>(pantalla, "pnlDropZone"), "OnDragDrop", new DragEventArgs(datos, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            File.Delete(archivo);
            Assert.AreEqual(antes + 1, lista.Controls.Count);
        }
    }
}
