/*
 * Holds one string Code value; any value, null included, is stored unchanged.
 */
namespace Busqueda_Avanzada
{
    public class ResultadoEnvioCaratulaFacturada
    {
        private string _code;
        
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
    }
}
