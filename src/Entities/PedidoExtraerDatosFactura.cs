/*
 * Request body sending a file as Base64 text with MIME type and extension.
 */
namespace Busqueda_Avanzada.Entities
{
    public class PedidoExtraerDatosFactura
    {
        public string archivoBase64 { get; set; }
        public string mimeType { get; set; }
        public string extension { get; set; }
    }
}
