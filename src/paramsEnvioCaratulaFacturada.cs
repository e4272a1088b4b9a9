/*
 * Bundles a string EmpresaId, a string Carpeta and a Facturada flag, with no validation on any of
 * them.
 */
namespace Busqueda_Avanzada
{
    public class paramsEnvioCaratulaFacturada
    {
        /// <summary>
        /// The empty constructor leaves both strings null and Facturada false until the properties
        /// are set.
        /// </summary>
        public paramsEnvioCaratulaFacturada()
        {
        }

        private string _empresaId;
        private string _carpeta;
        private bool _facturada;

        public string EmpresaId
        {
            get { return _empresaId; }
            set { _empresaId = value; }
        }

        public string Carpeta
        {
            get { return _carpeta; }
            set { _carpeta = value; }
        }

        public bool Facturada
        {
            get { return _facturada; }
            set { _facturada = value; }
        }
    }
}
