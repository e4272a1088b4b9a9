/*
 * Holds one account entry: a number and a name as text plus an int Generadorid, each property a
 * straight pass-through to its backing field.
 */
namespace Busqueda_Avanzada
{
    public class Cuentas
    {
        /// <summary>
        /// Kept as a string, so account numbers keep whatever formatting or leading zeros they were
        /// given.
        /// </summary>
        string _CuentaNumero = null;
        public string CuentaNumero
        {
            get {
                return _CuentaNumero;
            }
            set{
                _CuentaNumero = value;            
            }
        }

        string _CuentaNombre = null;
        public string CuentaNombre
        {
            get
            {
                return _CuentaNombre;
            }
            set
            {
                _CuentaNombre = value;
            }
        }

        int _Generadorid = 0;
        public int Generadorid
        {
            get
            {
                return _Generadorid;
            }
            set
            {
                _Generadorid = value;
            }
        }
    }
}
